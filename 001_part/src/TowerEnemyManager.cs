/*
 * Runs a rock-throwing tower: Start plays the character animation for 0.2 seconds to pose it, sets
 * up the sound and schedules BoulderThrow every 3.5 seconds. FixedUpdate faces the target and sets
 * cond only when it is between 2 and 6 units away; BoulderThrow then plays the throw animation,
 * and ThrowRock releases the rock 1.45 seconds later.
 */
using UnityEngine;
using System.Collections;
using System;

	[Serializable]
public class TowerEnemyManager : MonoBehaviour {
	
	void Start () {
		Char.GetComponent<Animation>().Play();
		StartCoroutine(PlayAnim());
		InvokeRepeating("BoulderThrow", 1, 3.5f);
		cond = true;
		audioSource = (AudioSource)gameObject.AddComponent(typeof(AudioSource));
		audioSource.volume = 1;
		
		// The 3D falloff settings apply only for AudioType.ThreeD; otherwise the source keeps its
		// default settings.
		if(audioType == AudioType.ThreeD){
				audioSource.spatialBlend = 1f;
				audioSource.rolloffMode = AudioRolloffMode.Linear;
				audioSource.maxDistance = 30f;
				}
		audioSource.clip = clip;
		
		// The target is found after scheduling; the first BoulderThrow comes a second later.
		myTarget = GameObject.FindGameObjectWithTag("Player").transform;
	}
	public void PlayAudioSource()
	{
		if(PlayerPrefs.GetInt("Sound",1) == 0)
		{
			Debug.Log("Pauseddddddddd");
			audioSource.Pause();
		}
		else
		{
			Debug.Log("Playeeddd");
			audioSource.Play();
		}
	
	}
	Vector3 BallisticVel(Transform target, float angle){
		var dir = target.position - transform.position ;
		// Subtracting 1 aims as if the target were 1 unit lower.
		var h = dir.y - 1;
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
		{Char.GetComponent<Animation>().Play();
			StartCoroutine(ThrowRock());
		}
	}
	
	IEnumerator ThrowRock()
	{
		// cond is checked only when the throw starts, so the rock still fires if the target leaves
		// range during this delay.
		yield return new WaitForSeconds(1.45f);
		PlayAudioSource();
		GameObject ball = Instantiate(cannonball,StartPos, Quaternion.Euler(90,0,0));
		ball.SetActive(true);
		ball.GetComponent<Rigidbody>().velocity = BallisticVel(myTarget,shootAngle);
		Destroy(ball,2);
	}
	
	IEnumerator PlayAnim()
	{
		yield return new WaitForSeconds(0.2f);
		Char.GetComponent<Animation>().Stop();
	}
	void FixedUpdate()
	{
	
		transform.LookAt(myTarget);
	if(Vector3.Distance(transform.position,myTarget.position) < 6 && Vector3.Distance(transform.position,myTarget.position) > 2)
	{cond = true;}
	else cond = false;
		
	}
	public AudioClip clip;
	public AudioSource audioSource;
	public AudioType audioType;
	public Transform myTarget;
	public GameObject cannonball;
	public float shootAngle;
	public bool cond;
	public GameObject Char;
	public Vector3 StartPos;
}
