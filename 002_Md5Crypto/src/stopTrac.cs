/*
 * Space eases a SplineWalker to a halt and C brings it back to speed. Each key starts a chain of
 * coroutines that waits time seconds before each step, rewriting the walker's duration. The stop
 * chain goes 200, 300, 400, 500, 600, 800 and then disables the walker. The start chain re-enables
 * it, then goes 600, 500, 400, 300, 200 and finally 120.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class stopTrac : MonoBehaviour {
	public float time;

	// Use this for initialization
	void Start () {
		// Overrides any Inspector value. Each chain has six waits, so one full run takes 6 × 0.14
		// = 0.84 seconds.
		time = 0.14f;
	}
	
	// Update is called once per frame
	void Update () {
		if (Input.GetKeyDown(KeyCode.Space))
			{
			// Chains are never cancelled, so pressing C during a stop chain leaves both chains
			// writing duration; the last write wins.
			Stop_1();
			}
		if (Input.GetKeyDown(KeyCode.C))
			{
			Start_1();
			}


	}
	public void Stop_1()
		{
		// The first step is applied at once, and only later steps wait.
		gameObject.GetComponent<SplineWalker>().duration = 200;
		StartCoroutine(Stop_2());


		}
	IEnumerator Stop_2()
		{
		yield return new  WaitForSeconds(time);
		gameObject.GetComponent<SplineWalker>().duration = 300;
		StartCoroutine(Stop_3());

		}
	IEnumerator Stop_3()
		{
		yield return new WaitForSeconds(time);
		gameObject.GetComponent<SplineWalker>().duration = 400;
		StartCoroutine(Stop_4());

		}
	IEnumerator Stop_4()
		{
		yield return new WaitForSeconds(time);
		gameObject.GetComponent<SplineWalker>().duration = 500;
		StartCoroutine(Stop_5());

		}
	IEnumerator Stop_5()
		{
		yield return new WaitForSeconds(time);
		gameObject.GetComponent<SplineWalker>().duration = 600;
		StartCoroutine(Stop_6());

		}
	IEnumerator Stop_6()
		{
		yield return new WaitForSeconds(time);
		gameObject.GetComponent<SplineWalker>().duration = 800;
		StartCoroutine(Stop());
		}
		
	IEnumerator Stop()
		{
		yield return new WaitForSeconds(time);	
		// Disabling the walker ends the stop chain; Start_1 must re-enable it before any speed-up
		// step matters.
		gameObject.GetComponent<SplineWalker>().enabled = false;

		}
	public void Start_1()
		{
		gameObject.GetComponent<SplineWalker>().enabled = true;
		StartCoroutine(Start_2());


		}
	IEnumerator Start_2()
		{
		yield return new WaitForSeconds(time);
		gameObject.GetComponent<SplineWalker>().duration = 600;
		StartCoroutine(Start_3());

		}
	IEnumerator Start_3()
		{
		yield return new WaitForSeconds(time);
		gameObject.GetComponent<SplineWalker>().duration = 500;
		StartCoroutine(Start_4());

		}
	IEnumerator Start_4()
		{
		yield return new WaitForSeconds(time);
		gameObject.GetComponent<SplineWalker>().duration = 400;
		StartCoroutine(Start_5());

		}
	IEnumerator Start_5()
		{
		yield return new WaitForSeconds(time);
		gameObject.GetComponent<SplineWalker>().duration = 300;
		StartCoroutine(Start_6());

		}
	IEnumerator Start_6()
		{
		yield return new WaitForSeconds(time);
		gameObject.GetComponent<SplineWalker>().duration = 200;
		StartCoroutine(Start_7());
		}

	IEnumerator Start_7()
		{
		yield return new WaitForSeconds(time);
		// The final step settles on 120, lower than the 200 where the stop chain began.
		gameObject.GetComponent<SplineWalker>().duration = 120;;

		}
	}
