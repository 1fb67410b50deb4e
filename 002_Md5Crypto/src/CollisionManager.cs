// Game class missing from the shipped scripts, written from its callers: base of the mission
// collision handler (CollisionManagerMission overrides these).
using UnityEngine;

public class CollisionManager : MonoBehaviour
{
    public virtual void OnCollisionEnter(Collision collision)
    {
    }

    public virtual void OnParticleCollision(GameObject other)
    {
    }

    public virtual void Blood_Spawn(GameObject hit)
    {
    }
}
