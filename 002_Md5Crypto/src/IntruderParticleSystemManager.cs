/*
 * Handles an intruder's particle effect, its barrel throw with a random throw sound, and a
 * backward push on its parent body.
 */
using UnityEngine;

public class IntruderParticleSystemManager : MonoBehaviour
{

    #region Inspector Variables

    [SerializeField]
    private new ParticleSystem particleSystem;

    [SerializeField]
    private SkinnedMeshRenderer renderer;

    public EnemyBarrelThrower Parent;

    #endregion

    private void Stop()
    {
        // true also stops child particle systems, and StopEmittingAndClear removes particles that
        // are already alive.
        particleSystem.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
    }

    private void Play()
    {
        // Particles start only while the intruder's mesh is visible to some camera.
        if (renderer.isVisible)
        {
            particleSystem.Play(true);
        }
    }

    private void Throw()
    {
        Parent.ThrowBarrel();
        // The int overload excludes 4, so each of the three throw sounds has an equal chance.
        switch (Random.Range(1, 4))
            {
                case 1:
                    AudioController.instance.playSingleAudio3D(AudioController.instance.Throw1, transform.position);
                    break;
                case 2:
                    AudioController.instance.playSingleAudio3D(AudioController.instance.Throw2, transform.position);
                    break;
                case 3:
                    AudioController.instance.playSingleAudio3D(AudioController.instance.Throw3, transform.position);
                    break;
            }
    }

    private void Pushbackward()
    {
        Transform t = transform.parent;
        PrineRiaLog.Log("Pushing Back");
        // Needs a Rigidbody on the parent; applies an impulse of 3000 along the parent's backward
        // direction.
        t.GetComponent<Rigidbody>().AddForce(-t.forward * 1000f * 3, ForceMode.Impulse);
    }
}
