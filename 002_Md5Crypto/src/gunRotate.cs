using UnityEngine;

public class gunRotate : MonoBehaviour {

	public float speed;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	void OnEnable(){
		// A y of 1 is one full turn, and speed is the number of seconds per turn, repeated without
		// end.
		iTween.RotateBy (gameObject, iTween.Hash("y", 1f ,"time" , speed, "easetype", "linear", "looptype", iTween.LoopType.loop ));

	}
	void OnDisable(){
		iTween.Stop (gameObject, "rotate");

	}
}
