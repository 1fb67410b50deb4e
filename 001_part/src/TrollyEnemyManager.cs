using UnityEngine;
using System.Collections;


[System.Serializable]
public class TrollyEnemyManager : MonoBehaviour
{
   public AudioClip clip;
public AudioSource audioSource;
public Transform myTarget;//The target object
    public GameObject cannonball;//The object to shoot
	
    public float shootAngle;//The trajectory

	public bool cond=false;
	
	public GameObject Char;
	
	public Transform StartPos;

    public virtual void Start()
    {
		// First throw after 1 second, then one every 3.5 seconds; BoulderThrow is found by name,
		// so renaming it stops throwing.
		InvokeRepeating("BoulderThrow", 1f, 3.5f);
		
		cond=true;
		
		Char.GetComponent<Animation>().Play();
		
        myTarget = GameObject.FindGameObjectWithTag("Player").transform;//Set the target Vector3 to the other objects current position
		
		StartCoroutine(PlayAnim());

		 audioSource = gameObject.AddComponent<AudioSource>();
        audioSource.volume = 1;
        audioSource.spatialBlend = 1;
        audioSource.rolloffMode = AudioRolloffMode.Linear;
        audioSource.maxDistance = 30;

        audioSource.clip = clip;
    }

public virtual void PlayAudioSource()
    {
        // A missing "Sound" key counts as enabled.
        if (PlayerPrefs.GetInt("Sound", 1) == 0)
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
 public virtual Vector3 BallisticVel(Transform target, float angle){

		var dir = target.position - transform.position; // get target direction

		var h = dir.y; // get height difference

		dir.y = 0; // retain only the horizontal direction

		var dist = dir.magnitude; // get horizontal distance

		var a = angle * Mathf.Deg2Rad; // convert angle to radians



		// Elevation is set from the horizontal distance, so normalizing gives a launch direction
		// at shootAngle above the ground plane.
		dir.y = dist * Mathf.Tan(a); // set dir to the elevation angle

		// Shifts the effective range by the height difference; at 45 degrees a target 2 units
		// higher adds 2 to dist.
		dist += h / Mathf.Tan(a); // correct for small height differences



		// calculate the velocity magnitude

		var vel = Mathf.Sqrt(dist * Physics.gravity.magnitude / Mathf.Sin(2 * a));

		return vel * dir.normalized;
	
    }

public virtual void BoulderThrow(){
		// cond is refreshed every FixedUpdate, so throws happen only while the player is within 10
		// units.
		if(cond){
		Char.GetComponent<Animation>().Play();
		StartCoroutine(ThrowRock());
		}
	}
	 public virtual IEnumerator ThrowRock(){

				// Delay lets the throw animation reach its release point before the rock appears.
				yield return new WaitForSeconds(1.45f);

			GameObject ball = Instantiate(cannonball,StartPos.position,Quaternion.Euler(0,-90f,0));//Create a cannonball
			PlayAudioSource();
			 ball.SetActive(true);
			ball.GetComponent<Rigidbody>().velocity = BallisticVel(myTarget, shootAngle);//Assign a velocity based on the other functions
			
			// Rocks are removed after 2 seconds whether or not they hit.
			Destroy(ball, 2);
		}


 public virtual IEnumerator PlayAnim(){
			  yield return new WaitForSeconds(0.2f);
   Char.GetComponent<Animation>().Stop();

		}

        public virtual void FixedUpdate()
    {
        transform.LookAt(myTarget);

        if (Vector3.Distance(this.transform.position, myTarget.position) >= 10f)
            {
                cond = false;
            }

            else 
            {
                cond = true;
            }
}

public virtual void Main()
{
}
}
