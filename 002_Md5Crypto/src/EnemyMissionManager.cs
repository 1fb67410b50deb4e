// Game class missing from the shipped scripts, written from its callers: a pen mission's enemies.
// Spawns the pen's maxEnemies one after another, drives them at the cow, or at the bought helper
// (the "humanroid") while it lives, drives the helper at the nearest enemy, and brings the boss
// once every enemy is killed (EnemyFire counts KillEnemies down).
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class EnemyMissionManager : EnemyManager
{
    public static EnemyMissionManager instance;

    // Scene: where the enemies come in, and the pen's boss, inactive until called.
    public Transform[] spawnPoints;
    public GameObject boss;

    public List<EnemyMission> enemies = new List<EnemyMission>();
    // Enemies still to kill before the boss comes.
    public int KillEnemies;
    // The helper's agent.
    [HideInInspector]
    public NavMeshAgent navmesh_H;

    private GameObject humanroid;
    private EnemyFire humanroidFire;
    // Enemies and the helper stop this close to their target and attack.
    private float attackDistance = 8f;
    private float aiStep = 0.5f;

    void Awake()
    {
        instance = this;
        // Read by penMode's Start for the enemy counter.
        StatController.Instance.SetStats();
        maxEnemies = StatController.Instance.EnemyCount;
        KillEnemies = maxEnemies;
        enemySpawnGap = 2f;
    }

    void Start()
    {
        player = GameObject.FindWithTag("Player").GetComponent<Rigidbody>();
        enemyPrefabs = Resources.LoadAll<GameObject>("Prefabs/Enemies");
        enemiesParent = transform;

        // Started by name, so EnemyFire can stop it by name when the boss comes early.
        StartCoroutine("CreateEnemy");

        humanroid = WeaponControllerMissionMode.instance.BuyHumanroid();
        if (humanroid != null)
        {
            humanroidFire = humanroid.GetComponent<EnemyFire>();
            navmesh_H = humanroid.GetComponent<NavMeshAgent>();
            // Started by name, so EnemyFire can stop them by name when the helper dies.
            StartCoroutine("Humanroid_AI");
            StartCoroutine("H_AI");
        }
        StartCoroutine(AI());
    }

    private bool HumanroidAlive
    {
        get { return humanroid != null && humanroid.activeInHierarchy && !humanroidFire.HumanroidDie; }
    }

    IEnumerator CreateEnemy()
    {
        for (int i = 0; i < maxEnemies; i++)
        {
            yield return new WaitForSeconds(enemySpawnGap);
            Transform point = spawnPoints[i % spawnPoints.Length];
            GameObject enemy = Instantiate(enemyPrefabs[Random.Range(0, enemyPrefabs.Length)], point.position, point.rotation, enemiesParent);
            enemies.Add(new EnemyMission(enemy.transform));
        }
    }

    public IEnumerator CreateBoss()
    {
        yield return new WaitForSeconds(1f);
        if (AudioController.instance != null)
            AudioController.instance.playSingleAudio(AudioController.instance.EnemyBossEntry, 1f);
        boss.SetActive(true);
        enemies.Add(new EnemyMission(boss.transform));
    }

    /// <summary>
    /// Enemies go for the cow (while no helper lives).
    /// </summary>
    public IEnumerator AI()
    {
        while (true)
        {
            if (!HumanroidAlive && !PlayerMissionMode.instance.die)
                Chase(player.transform);
            yield return new WaitForSeconds(aiStep);
        }
    }

    /// <summary>
    /// Enemies go for the helper while it lives.
    /// </summary>
    public IEnumerator Humanroid_AI()
    {
        while (HumanroidAlive)
        {
            Chase(humanroid.transform);
            yield return new WaitForSeconds(aiStep);
        }
    }

    /// <summary>
    /// The helper goes for the nearest enemy while it lives.
    /// </summary>
    public IEnumerator H_AI()
    {
        while (HumanroidAlive)
        {
            EnemyMission nearest = null;
            float nearestDistance = float.MaxValue;
            foreach (EnemyMission enemy in enemies)
            {
                float distance = Vector3.Distance(humanroid.transform.position, Body(enemy).position);
                if (Body(enemy).gameObject.activeInHierarchy && distance < nearestDistance)
                {
                    nearest = enemy;
                    nearestDistance = distance;
                }
            }
            if (nearest != null && navmesh_H.isActiveAndEnabled)
                Approach(navmesh_H, Body(nearest));
            yield return new WaitForSeconds(aiStep);
        }
    }

    /// <summary>
    /// The helper's body goes away once its dying clip is over (2.5 s, as an enemy's).
    /// </summary>
    public IEnumerator DeactivateHumanroid()
    {
        yield return new WaitForSeconds(2.5f);
        if (humanroid != null)
            humanroid.SetActive(false);
    }

    private void Chase(Transform target)
    {
        foreach (EnemyMission enemy in enemies)
        {
            if (enemy.navmesh != null && enemy.navmesh.isActiveAndEnabled)
                enemy.PlayAnimation(Approach(enemy.navmesh, target) ? "Attack" : "Run");
        }
    }

    /// <summary>
    /// The part of an enemy that walks: the object with its agent (a child of its root).
    /// </summary>
    private static Transform Body(EnemyMission enemy)
    {
        return enemy.navmesh != null ? enemy.navmesh.transform : enemy.transform;
    }

    /// <summary>
    /// Walks the agent to the target, or stops it facing the target when close enough; true when
    /// stopped to attack.
    /// </summary>
    private bool Approach(NavMeshAgent agent, Transform target)
    {
        Transform self = agent.transform;
        bool near = Vector3.Distance(self.position, target.position) <= attackDistance;
        agent.isStopped = near;
        if (near)
            self.LookAt(new Vector3(target.position.x, self.position.y, target.position.z));
        else
            agent.destination = target.position;
        return near;
    }
}
