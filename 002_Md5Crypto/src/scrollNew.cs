using UnityEngine;
using System.Collections;

public class scrollNew : MonoBehaviour {

	public GameObject Plain;
	public float upLimit;
	public float downLimit;
	//FingeMovement Move
	Vector3 Delta;
	float sensitivity;
	bool isMoving;

	//Gyro
	private Vector2 currPos; 
	private Vector2 prevPos;

	/// <summary>
	/// Eases the speed toward zero at a rate scaled by frame time, until it is below a hundredth of
	/// a unit a second (it never becomes exactly zero). Each touched frame starts another copy, so
	/// the most recent writer sets sensitivity.
	/// </summary>
	IEnumerator Move(float speed){
		while (Mathf.Abs (speed) >= 0.01f) {
			speed = Mathf.Lerp (speed, 0f, Time.deltaTime * 2f);
			sensitivity = speed;
			isMoving = true;
			yield return new WaitForEndOfFrame ();
		}
		sensitivity = 0;
		isMoving = false;
		StopCoroutine (Move (0f));
	}

	void Update(){
		if (ButPress.Instance.Panel.activeInHierarchy == false) {
			//Finger Down Event
			if (Input.touchCount > 0) {
				Touch t = Input.GetTouch(0);
				Delta = t.deltaPosition;
				// The vertical finger delta is limited to ±20 and drives horizontal movement.
				Delta.y = Mathf.Clamp (Delta.y, -20, 20);
				sensitivity = Delta.y;
				StartCoroutine (Move (sensitivity));
			}

			if (isMoving) {
				Plain.transform.Translate (Vector3.right * sensitivity * Time.deltaTime);
			}

			// upLimit must not exceed downLimit, since the x position is kept between them.
			Plain.transform.position = new Vector3 (Mathf.Clamp (Plain.transform.position.x, upLimit, downLimit), Plain.transform.position.y, Plain.transform.position.z);

		}
	}
	void test(){

	}
}
