// Game class missing from the shipped scripts, written from its callers: one farm intruder, a plain
// wrapper around its instantiated prefab that EnemyManagerFarmMode drives.
using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// The intruder prefab carries a NavMeshAgent on its root, a SkinnedMeshRenderer, a Rigidbody and
/// an Animation below it, and direct children named "HitPoint" (where the cow's head meets it),
/// "HitEffect" (a ParticleSystem) and "Trail" (shown while it is knocked away).
/// </summary>
public class EnemyFarmMode
{
    public Transform transform;
    public GameObject gameObject;
    public NavMeshAgent navmesh;
    public Renderer renderer;
    public Rigidbody rigidbody;
    public Animation animation;
    public ParticleSystem hitEffect;
    public GameObject trail;
    public Transform hitPoint;
    public Direction direction;

    // Distance from the cow, along the slot direction, that the intruder runs to (as far as the
    // spawner's first target).
    public float destination = 10f;
    // An intruder out of view and farther than this from the cow is brought back beside it.
    public float respawnDistance = 100f;
    // A visible intruder nearer than this to the cow shoots.
    public float shootDistance = 20f;
    // Health (out of 1000) the cow loses per Attack, that is per physics step of shooting.
    private int damage = 1;

    public EnemyState state;
    public EnemyState previousState;
    public EnemyMovementState movementState;
    public bool shouldStopShooting;
    public bool wasRespawnable;

    private Vector3 bodyLocalPosition;
    private Quaternion bodyLocalRotation;

    /// <summary>
    /// A new intruder chases the cow and is closing in: the only states the AI drives.
    /// </summary>
    public EnemyFarmMode(Transform transform, Direction direction)
    {
        this.transform = transform;
        this.direction = direction;
        gameObject = transform.gameObject;
        navmesh = transform.GetComponent<NavMeshAgent>();
        renderer = transform.GetComponentInChildren<SkinnedMeshRenderer>();
        rigidbody = transform.GetComponentInChildren<Rigidbody>();
        animation = transform.GetComponentInChildren<Animation>();
        hitPoint = transform.Find("HitPoint");
        hitEffect = transform.Find("HitEffect").GetComponent<ParticleSystem>();
        trail = transform.Find("Trail").gameObject;
        bodyLocalPosition = rigidbody.transform.localPosition;
        bodyLocalRotation = rigidbody.transform.localRotation;
        state = EnemyState.FollowingCow;
        movementState = EnemyMovementState.Near;
    }

    /// <summary>
    /// Shots hurt only while the game runs, so once one of them ends the game the other intruders
    /// of the same AI pass do not hit the cow again.
    /// </summary>
    public void Attack()
    {
        PlayAnimation("Attack");
        if (FarmModeManager.instance.gameState == GameState.Running)
        {
            PlayerData.instance.ChangeValue("Health", -damage);
        }
    }

    public void PlayAnimation(string animationClip)
    {
        if (!animation.IsPlaying(animationClip))
        {
            animation.CrossFade(animationClip, 0.1f);
        }
    }

    public void SetDistractedDestination(Vector3 point)
    {
        navmesh.destination = point;
    }

    /// <summary>
    /// After a death the knocked-away body goes back to its place in the prefab, at rest.
    /// </summary>
    public void Reset()
    {
        rigidbody.velocity = Vector3.zero;
        rigidbody.transform.localPosition = bodyLocalPosition;
        rigidbody.transform.localRotation = bodyLocalRotation;
    }

    /// <summary>
    /// Undoes what PlayerFarmMode.Hit did when it claimed this intruder.
    /// </summary>
    public void DontKill()
    {
        state = previousState;
        if (wasRespawnable && !EnemyManagerFarmMode.instance.respawnEnemies.Contains(this))
        {
            EnemyManagerFarmMode.instance.respawnEnemies.Add(this);
        }
        navmesh.isStopped = false;
    }
}
