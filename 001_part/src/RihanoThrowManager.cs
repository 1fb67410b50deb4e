/*
 * Drives a thrower character: every 3 seconds after a 4-second delay, BoulderThrow cross-fades to
 * Throw when the target is between 2 and 25 units away and to Taunt otherwise, while the public
 * Throw method spawns the boulder at StartPos with a ballistic velocity.
 */
using UnityEngine;
using System;

	[Serializable]
public class RihanoThrowManager : MonoBehaviour {
	
	void Start () {
		InvokeRepeating("BoulderThrow", 4, 3);
		cond = true;
		cond1 = true;
		charAnim = Char.GetComponent<Animation>();
		myTarget = GameObject.FindGameObjectWithTag("Player").transform;
	}

	Vector3 BallisticVel(Transform target, float angle){
		var dir = target.position - transform.position ;
		// Subtracting 4 aims as if the target were 4 units lower.
		var h = dir.y - 4;
		dir.y = 0;
		var dist = dir.magnitude ;
		var a = angle * Mathf.Deg2Rad;
		dir.y = dist * Mathf.Tan (a);
		dist += h / Mathf.Tan (a);
		var vel = Mathf.Sqrt(dist * Physics.gravity.magnitude / Mathf.Sin(2 * a));
		return vel * dir.normalized;	
	}
	public void BoulderThrow(){
		
		if(cond)
		{charAnim.CrossFade("Throw");
		
		}
		else
		charAnim.CrossFade("Taunt");
	}
	
	
	public void Throw()
	{
		GameObject ball = Instantiate(cannonball,StartPos,Quaternion.Euler(-13f, 15f, 37f));
		ball.SetActive(true);
		ball.GetComponent<Rigidbody>().velocity = BallisticVel(myTarget,shootAngle);
		Destroy(ball,2);
	}
	void FixedUpdate()
	{
	// Once DisableUpdate clears cond1, the thrower stops turning and cond freezes at its last
	// value.
	if(cond1)
		{
		transform.LookAt(myTarget);
	if(Vector3.Distance(transform.position,myTarget.position) < 25 && Vector3.Distance(transform.position,myTarget.position) > 2)
	{cond = true;}
	else cond = false;
		
	}
	
	}
	public void DisableUpdate()
	{
		cond1 = false;
	}
	public void DisableScript()
	{
		// Disabling stops FixedUpdate, but the repeating BoulderThrow from Start is not cancelled
		// here.
		enabled = false;
	}
	public void EnableScript()
	{
		enabled = true;
	}
	
	public void BaseShake()
	{
	}
	
	
	public bool cond , cond1;
	public GameObject Char;
	public Vector3 StartPos;
	public Animation charAnim;
	
	public GameObject Castle;
	 public Transform myTarget;
	 public GameObject cannonball;
	 public float shootAngle;
	 public GameObject camera;
}
