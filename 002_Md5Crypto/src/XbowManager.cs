/*
 * Fires crossbow arrows: every second Throw_Arrow shows the template arrow and plays the effect
 * and animation, and Event_Arrow spawns a falling copy at Arrow_Trans.
 */
using UnityEngine;

public class XbowManager : MonoBehaviour {

public GameObject Arrow;
public GameObject Player;
public Transform Arrow_Trans;
public ParticleSystem Effect;
public AudioFX mFx;

	// Use this for initialization
	void Start () {
		mFx.AddSource(this.gameObject);
		// The first shot comes after one second, then one per second.
		InvokeRepeating("Throw_Arrow",1,1);
	}
	
	// Update is called once per frame
	void Update () {

	}
	void Throw_Arrow(){
		Effect.Play();
		Arrow.SetActive(true);

		gameObject.GetComponent<Animation>().Play();

	}

	public  void Event_Arrow() {
		Arrow.transform.position = Arrow_Trans.position;
		Arrow.transform.rotation = Arrow_Trans.rotation;
		// The copy is cloned before the template is hidden so that it starts active.
		GameObject newArrow = Instantiate(Arrow, Arrow.transform.position, Arrow.transform.rotation);
		Arrow.SetActive(false);
		newArrow.GetComponent<Rigidbody>().useGravity = true;
		newArrow.GetComponent<Rigidbody>().AddRelativeForce(Vector3.left*60, ForceMode.Impulse);
		Destroy(newArrow, 1f);
		mFx.PlayAudioSource();
	}
}
