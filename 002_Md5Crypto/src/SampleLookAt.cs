/*
 * Every frame, points this object's forward axis away from the main camera, along its line of
 * sight.
 */
using UnityEngine;

public class SampleLookAt : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	void Update () 
	{
		this.transform.LookAt(2*this.transform.position - Camera.main.transform.position);
	}
}
