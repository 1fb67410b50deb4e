/*
 * Spawns one gang at the gang point nearest the player, then polls every two seconds to move it
 * when another point becomes nearest and to send it running at the player once the player is
 * within 50 units of its point. Start stores each member's local position and rotation, and
 * ResetAndRepositionGang restores them from those arrays by the same index as GangEnemies. The
 * poll moves the state from PREPARING to ATTACKING, and a reposition sets it back to PREPARING.
 * Die is called per member and hands it to physics; the Death coroutine then hides it and credits
 * hits, objectives and coins.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using DG.Tweening;
public class EnemyGangController : MonoBehaviour
{
    public enum GangState
    {
        PREPARING,
        ATTACKING,
        FINISHED
    }
    [SerializeField] GameObject[] GangLocationPoints;
    [SerializeField] GameObject currentGangLocationActive;
    public GameObject GangPrefab;
    GameObject ActiveGang;
    public GameObject Player;
    NavMeshAgent[] GangEnemies;
    Animation[] enemyAnimations;
    public static EnemyGangController instance;

    /// <summary>
    /// Stays FINISHED until Start's two-second wait ends and the gang exists.
    /// </summary>
    public GangState currentGangState = GangState.FINISHED;
    public float StoppingDistance = 15;
    /// <summary>
    /// Local offset that child 0 of each member is put back to on a reposition.
    /// </summary>
    public Vector3 EnemyRigidBodyResetPosition = new Vector3(-0.00272591f, 0, -0.707875f);

    int locationCounter;
    /// <summary>
    /// Filled in Start, one entry per NavMeshAgent, in the same order as GangEnemies.
    /// </summary>
    Vector3[] enemyLocalPositions;
    Vector3[] enemyLocalRotations;

    private void Awake()
    {
        instance = this;
    }
    IEnumerator Start()
    {
        yield return new WaitForSeconds(2);
        Player = GameObject.FindGameObjectWithTag("Player");
        currentGangLocationActive = GetNearestGanglocationObject();
        ActiveGang = Instantiate(GangPrefab, currentGangLocationActive.transform.position, Quaternion.identity);
        GangEnemies = ActiveGang.GetComponentsInChildren<NavMeshAgent>();
        currentGangState = GangState.PREPARING;

        // All three arrays are sized from the spawned prefab, so a prefab with no agents gives
        // empty arrays and loops that do nothing.
        enemyAnimations = new Animation[GangEnemies.Length];
        enemyLocalPositions = new Vector3[GangEnemies.Length];
        enemyLocalRotations = new Vector3[GangEnemies.Length];

        for (int i = 0; i < GangEnemies.Length; i++)
        {
            GangEnemies[i].isStopped = true;
            GangEnemies[i].enabled = false;
            // The Animation is looked for two children deep; if it is absent, PlayObjectAnimation
            // skips playback.
            enemyAnimations[i] = GangEnemies[i].transform.GetChild(0).GetChild(0).GetComponent<Animation>();
            GangEnemies[i].GetComponent<EnemyGang>().thisAnimation = enemyAnimations[i];
            PlayObjectAnimation(enemyAnimations[i], "Idle");
            enemyLocalPositions[i] = GangEnemies[i].transform.localPosition;
            enemyLocalRotations[i] = GangEnemies[i].transform.localEulerAngles;

        }

        // Polling begins only after the arrays above are filled, so the poll never sees them
        // unset.
        InvokeRepeating("CheckNearestGangPosition", 2, 2);
    }

    void CheckNearestGangPosition()
    {
        GameObject locationAnchor = GetNearestGanglocationObject();
        if (locationAnchor != currentGangLocationActive)
        {
            PrineRiaLog.Log("Repositioning Gang...");
            ResetAndRepositionGang(locationAnchor);
            Debug.Break();
        }


        if (currentGangLocationActive != null && Player != null)
        {
            if (Vector3.Distance(Player.transform.position, currentGangLocationActive.transform.position) < 50)
            {
                // Make them Attack
                if (currentGangState == GangState.PREPARING)
                {
                    foreach (NavMeshAgent enemy in GangEnemies)
                    {
                        CalculateGangEnemyPaths(enemy);
                        PlayObjectAnimation(enemy.GetComponent<EnemyGang>().thisAnimation, "Run");
                    }
                    currentGangState = GangState.ATTACKING;
                }
            }

        }
    }

    /// <summary>
    /// Returns before Start has spawned the gang. Each member gets its agent off, its stored pose
    /// back, a kinematic body and the Idle clip, and then the gang root moves to the new anchor.
    /// </summary>
    void ResetAndRepositionGang(GameObject locationAnchor)
    {
        if (ActiveGang == null)
        {
            return;
        }
        currentGangState = GangState.PREPARING;
        for (int i = 0; i < GangEnemies.Length; i++)
        {
            // isStopped is touched only while the agent is enabled, since Unity rejects that call
            // on an inactive agent.
            if (GangEnemies[i].enabled)
            {
                GangEnemies[i].isStopped = true;
            }
            GangEnemies[i].enabled = false;
            GangEnemies[i].GetComponent<EnemyGang>().isAttacking = false;
            GangEnemies[i].transform.localPosition = enemyLocalPositions[i];
            GangEnemies[i].transform.GetChild(0).transform.localPosition = EnemyRigidBodyResetPosition;
            GangEnemies[i].transform.GetChild(0).transform.localEulerAngles = Vector3.zero;
            GangEnemies[i].transform.localEulerAngles = enemyLocalRotations[i];
            // Defeated enemies were deactivated in Death, so a move brings the whole gang back,
            // their bodies held still again and their trails off.
            GangEnemies[i].gameObject.SetActive(true);
            GangEnemies[i].GetComponentInChildren<Rigidbody>().isKinematic = true;
            GangEnemies[i].GetComponent<EnemyGang>().trail.SetActive(false);
            PlayObjectAnimation(enemyAnimations[i], "Idle");

        }
        ActiveGang.transform.position = locationAnchor.transform.position;
        currentGangLocationActive = locationAnchor;
    }

    /// <summary>
    /// Each call picks its own point within 10 units of the player on the XZ plane, so members
    /// spread around the player: a unit-circle sample of (0.3, -0.4) becomes an offset of (3, 0,
    /// -4). If no NavMesh point lies within 10 units of that spot, the agent stays disabled.
    /// </summary>
    void CalculateGangEnemyPaths(NavMeshAgent m_Agent)
    {

        NavMeshPath path = new NavMeshPath();
        NavMeshHit hit = new NavMeshHit();

        Vector2 pos = Random.insideUnitCircle * 10;
        Vector3 randomOffset = new Vector3(pos.x, 0, pos.y);

        PrineRiaLog.LogError((Player.transform.position + randomOffset).ToString());
        // Area mask -1 allows every NavMesh area.
        if (NavMesh.SamplePosition(Player.transform.position + (randomOffset), out hit, 10f, -1))
        {
            NavMesh.CalculatePath(hit.position, m_Agent.transform.position, 0, path);
            PrineRiaLog.Log(hit.position);
            m_Agent.enabled = true;
            m_Agent.SetDestination(hit.position);
        }
        else
        {
            PrineRiaLog.LogError("Not found");
        }
    }

    /// <summary>
    /// Linear scan for the closest point. The strict "&lt;" keeps the earlier index on ties:
    /// distances 20, 12, 12 pick index 1. Points 10,000,000 units or more away are never chosen.
    /// </summary>
    GameObject GetNearestGanglocationObject()
    {
        if (Player == null)
        {
            PrineRiaLog.LogError("Player not found. Cannot Create Gang...");
            return null;
        }

        if (GangLocationPoints.Length == 0)
        {
            PrineRiaLog.LogError("No reference gang locations Found.. Please assign gang location points");
            return null;
        }
        float dist = 10000000f;
        float d = dist;
        GameObject nearestLocation = null;
        locationCounter = 0;
        for (locationCounter = 0; locationCounter < GangLocationPoints.Length; locationCounter++)
        {
            d = Vector3.Distance(Player.transform.position, GangLocationPoints[locationCounter].transform.position);
            if (d < dist)
            {
                dist = d;
                nearestLocation = GangLocationPoints[locationCounter];
            }
        }
        return nearestLocation;
    }

    /// <summary>
    /// Turning the agent off leaves the body to physics. The impulse is along up minus forward,
    /// upward and backward, with length √2 times 3000–5000.
    /// </summary>
    public void Die(EnemyGang enemy)
    {
        enemy.thisAgent.enabled = false;
        Rigidbody body = enemy.GetComponentInChildren<Rigidbody>();
        body.isKinematic = false;
        body.useGravity = true;
        body.interpolation = RigidbodyInterpolation.Interpolate;
        body.AddForce((enemy.transform.up - enemy.transform.forward) * Random.Range(3000f, 5000f), ForceMode.Impulse);
        enemy.thisAnimation.Play("Hit");
        enemy.trail.SetActive(true);
        StartCoroutine(Death(enemy));
    }

    /// <summary>
    /// After the wait the member is hidden, not destroyed, so a later ResetAndRepositionGang can
    /// reactivate it. Coins spawn at ground height (y = 0) under its last position.
    /// </summary>
    IEnumerator Death(EnemyGang enemy)
    {
        yield return Utility.instance.dieTime;
        enemy.gameObject.SetActive(false);
        PlayerData.instance.ChangeValue("EnemyHits", 1);
        PlayerData.instance.ChangeValueWithoutUI("EnemyHitsObjectives", 1);
        ObjectivesManager.Instance.UpdateObjective();

        CoinSpawner.instance.SpawnCoins(new Vector3(enemy.transform.position.x, 0, enemy.transform.position.z));
    }



    void PlayObjectAnimation(Animation m_Animation, string m_Clip)
    {
        if (m_Animation != null)
        {
            m_Animation.Play(m_Clip);
        }
    }
}
