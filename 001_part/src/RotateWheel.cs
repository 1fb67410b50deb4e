/*
 * While the left mouse button is held, measures the screen angle from the object to the cursor.
 */
using UnityEngine;
using System;
	[Serializable]
public class RotateWheel : MonoBehaviour {

	float baseAngle;

	void Update ()
	{
	if (Input.GetMouseButton(0))
	{
	

        Vector3 dir = Camera.main.WorldToScreenPoint(transform.position);
        dir = Input.mousePosition - dir;
        baseAngle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
        // Subtracts the angle of the object's right axis in the x-y plane.
        baseAngle -= Mathf.Atan2(transform.right.y, transform.right.x) * Mathf.Rad2Deg;
        
        }
	}
}
