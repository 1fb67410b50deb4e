/*
 * Runs the assigned particle system while this object's renderer is on screen and stops it when it
 * goes off screen.
 */
using UnityEngine;

public class ParticleEffectManager : MonoBehaviour
{
    [SerializeField]
    private ParticleSystem particleEffect;

    private void OnBecameVisible()
    {
        particleEffect.Play();
    }
    
    private void OnBecameInvisible()
    {
        particleEffect.Stop();

    }

}
