/*
 * Caches the ParticleSystem component on the same object when it wakes.
 */
using UnityEngine;

public class ShockWave : MonoBehaviour
{

	ParticleSystem shockWave;

	void Awake ()
	{
		shockWave = GetComponent<ParticleSystem> ();
	}
}
