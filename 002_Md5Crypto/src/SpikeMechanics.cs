/*
 * Spike trap: any collider entering the trigger plays its sound, while the player raises the
 * spikes and, if alive, loses health every half second after a one-second delay until leaving or
 * dying.
 */
using UnityEngine;

public class SpikeMechanics : MonoBehaviour
{
    public ParticleSystem Effect;
	public AudioFX mFx;
	bool spikehit=true;
	void Start()
	{
		mFx.AddSource (this.gameObject);

	}
    void OnTriggerEnter(Collider other)
    {
		mFx.PlayAudioSource();
        if (other.gameObject.CompareTag("Player"))
        {
            gameObject.GetComponent<Animator>().SetInteger("spike", 1);
        }
        if (other.gameObject.CompareTag("Player") && !PlayerMissionMode.instance.die)
        {
            // Each player entry starts another repeat, and the CancelInvoke calls stop all of them
            // at once.
            InvokeRepeating("HealthAffect", 1f, 0.5f);
        }
    }
    void OnTriggerExit(Collider other)
    {
        // Only the player leaving lowers the spikes.
        if (!other.gameObject.CompareTag("Player"))
            return;
        gameObject.GetComponent<Animator>().SetInteger("spike", 0);

        CancelInvoke();
    }
    void HealthAffect()
    {
        penMode.instance.playerHealthDecrease();
        // At zero or less health the player is marked dead and the damage repeat ends.
        if (penMode.instance.cur_healthC <= 0)
        { 
            PlayerMissionMode.instance.die = true;
            PlayerMissionMode.instance.CowDie();
            CancelInvoke();
        }
       
    }

    public void EffectPlay() {
        Effect.Play();
    }
}
