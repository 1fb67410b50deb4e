/*
 * Orbits the camera around target: Start sets its position from the current rotation and distance,
 * and LateUpdate turns horizontal touch drags into yaw while touchTrig is set by touchEnter and
 * touchExit, or otherwise slowly auto-rotates the camera around the target.
 */
using UnityEngine;
using System;

[Serializable]
[AddComponentMenu("Camera-Control/Mouse Orbit")]
public class CameraController : MonoBehaviour {

	public Transform target;
	public float distance = 10.0f;
	public float xSpeed = 50.0f;
	public float ySpeed = 10.0f;
	
	public int yMinLimit = -8;
	public int yMaxLimit = 10;
	public bool istouch;
	float x = 0.0f;
	float y = 0.0f;
	
	public int xsign = 1;
	public bool touchTrig;

	// Use this for initialization
	void Start () {
		var angles = transform.eulerAngles;
		x = angles.y;
		y = angles.x;
		
		var rotation = Quaternion.Euler(y, x, 0);
	    var position = rotation * new Vector3(0.0f, 0.0f, -distance) + target.position;
	
	    transform.rotation = rotation;
	    transform.position = position;
	}
	
	void LateUpdate () {
	
			
		var normUpVec = transform.TransformDirection(Vector3.up);
		var GameObjectUpVec = target.transform.TransformDirection(Vector3.up);
		// If the camera's up axis points against the target's up axis, xsign becomes -1 and drags
		// turn the other way.
		if(Vector3.Dot(normUpVec, GameObjectUpVec) >= 0 )
	    xsign = 1;
	    else 
	    xsign = -1;
	
		foreach (Touch touch in Input.touches){
			if (touch.phase == TouchPhase.Moved && touchTrig){
				istouch = true;
				// Example: a 10-pixel drag with xSpeed 50 adds 10 * 50 * 0.02 = 10 degrees of yaw;
				// pitch y keeps its Start value.
				x += xsign*touch.deltaPosition.x * xSpeed * 0.02f;
				var rotation = Quaternion.Euler(y, x, 0);
			    var position = rotation * new Vector3(0.0f, 0.0f, -distance) + target.position;
			    transform.rotation = rotation;
			    transform.position = position;
			}
			else istouch = false;
		}
		// With no touches this frame, istouch keeps its last value; idle spin is 3 degrees per
		// second about world up.
		if(!istouch)
		transform.RotateAround (target.transform.position, Vector3.up, (3*Time.deltaTime));	

	}
	
	public void touchEnter()
	{
		Debug.Log("Enter");
		touchTrig = true;
	}
	public void touchExit()
	{
		Debug.Log("Exit");
		touchTrig = false;
	}

}
