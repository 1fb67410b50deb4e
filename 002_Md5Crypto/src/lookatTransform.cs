using UnityEngine;

public class lookatTransform : MonoBehaviour {

	public Transform target;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// A missing or destroyed target leaves the rotation as it is.
		if (target != null) {
				// Points the forward axis at the target every frame.
				transform.LookAt (target);
		}
	}
}
