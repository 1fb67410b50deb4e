// Game class missing from the shipped scripts, written from its callers: one enemy of a pen
// mission, around its root object (the parent of the object with EnemyFire and its collider), as
// EnemyMissionManager spawns and drives it.
using UnityEngine;
using UnityEngine.AI;

public class EnemyMission
{
    public Transform transform;
    public NavMeshAgent navmesh;
    private Animation animation;

    public EnemyMission(Transform transform)
    {
        this.transform = transform;
        navmesh = transform.GetComponentInChildren<NavMeshAgent>();
        animation = transform.GetComponentInChildren<Animation>();
    }

    /// <summary>
    /// Plays the clip when the enemy has it; a dying enemy also stops walking.
    /// </summary>
    public void PlayAnimation(string clip)
    {
        if (clip == "Die" && navmesh != null && navmesh.isActiveAndEnabled)
            navmesh.isStopped = true;
        if (animation != null && animation[clip] != null && !animation.IsPlaying(clip))
            animation.Play(clip);
    }
}
