/*
 * Spawns a wooden log at StartPos on a repeating timer, with an effect and a sound. Only the
 * newest log slides one unit left per frame until it is destroyed after 5 seconds.
 */
using UnityEngine;

public class WoodenlogMechanics : MonoBehaviour
{
    public Transform StartPos;
    public GameObject Woodenlog;
    public ParticleSystem Effect;
    private GameObject log;
    public AudioFX mFx;

	void Start ()
	{
        mFx.AddSource(gameObject);
        InvokeRepeating("WoodenThrow",Random.Range(1f,6f),Random.Range(5f,9f));
	}
	void Update ()
	{
	    if(log != null)
            log.transform.Translate(Vector3.left);
	}
    void WoodenThrow()
    {
        Effect.Play();
        mFx.PlayAudioSource();
        log = Instantiate(Woodenlog, StartPos.position, StartPos.rotation);
        log.SetActive(true);
        Destroy(log, 5f);
    }
}
