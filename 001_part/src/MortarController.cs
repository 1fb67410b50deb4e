/*
 * Fires a cannonball at the Player-tagged object every shootFrequency seconds after a one-second
 * delay, playing the particle effect and a 3D sound that fades linearly out to 30 units; Update
 * keeps the mortar facing the target.
 */
using UnityEngine;
using System;
[Serializable]
public class MortarController : MonoBehaviour {
	
	void Start () {
		
		InvokeRepeating("BoulderThrow", 1, shootFrequency);
		myTarget = GameObject.FindGameObjectWithTag("Player").transform;
		audioSource = (AudioSource)gameObject.AddComponent(typeof(AudioSource));
		audioSource.volume = 1;
		
		audioSource.spatialBlend = 1f;
		audioSource.rolloffMode = AudioRolloffMode.Linear;
		audioSource.maxDistance = 30f;
		
		audioSource.clip = clip;
	}

	Vector3 BallisticVel(Transform target, float angle){
		var dir = target.position - transform.position ;
		var h = dir.y;
		dir.y = 0;
		var dist = dir.magnitude ;
		var a = angle * Mathf.Deg2Rad;
		dir.y = dist * Mathf.Tan (a);
		// Range equation v = sqrt(d * g / sin 2a), with d adjusted by h / tan(a) for height;
		// example: 45 degrees, d 10, h 0, g 9.81 gives v about 9.9 along a 45-degree direction,
		// while angles of 0 or 90 give infinite or NaN speeds.
		dist += h / Mathf.Tan (a);
		var vel = Mathf.Sqrt(dist * Physics.gravity.magnitude / Mathf.Sin(2 * a));
		return vel * dir.normalized;	
	}
	
	public void PlayAudioSource()
	{
		// Sound defaults to 1 when the key is unset, so a stored 0 pauses instead of playing.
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
	
	public void BoulderThrow(){
		Effect.Play();
		PlayAudioSource();
		GameObject ball = Instantiate(cannonball,transform.position ,Quaternion.identity);
		ball.SetActive(true);
		ball.GetComponent<Rigidbody>().velocity = BallisticVel(myTarget,shootAngle);
		Destroy(ball,8);
	}
	void Update()
	{
		transform.LookAt(myTarget);
	
	}
	public AudioClip clip;
	public AudioSource audioSource;
	public Transform myTarget;
	public GameObject cannonball;
	public float shootAngle;
	public float shootFrequency = 8;
	public ParticleSystem Effect;
}
