/*
 * Spawns, steers, kills and respawns the farm-mode intruders around the player on the NavMesh, and
 * also handles barrel-thrower deaths and delayed coin spawning. Start waits for the tutorial,
 * builds eight spawn directions, then starts three self-restarting coroutines: CreateEnemies fills
 * each unfilled direction once, RespawnEnemies moves off-screen shooters back into position, and
 * AI switches followers between chasing and shooting. Candidate points are placed in the player's
 * frame (direction x along right, z along forward), snapped with NavMesh.SamplePosition, and
 * accepted only when a complete path reaches the player. Death disables the agent, lets the
 * rigidbody fling the enemy, then hides it and respawns it through RespawnAfterDeath.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class EnemyManagerFarmMode : MonoBehaviour
{
    /// <summary>
    /// Set in Awake to the latest enabled component; RespawnEnemy reaches SetDistractedDestination
    /// through it.
    /// </summary>
    public static EnemyManagerFarmMode instance;
    /// <summary>
    /// Radius used by NavMesh.SamplePosition when snapping spawn points; the player position for
    /// barrel throwers is snapped with it too.
    /// </summary>
    private float spawnOffset = 10;
    /// <summary>
    /// Radius used when snapping destination points, which is tighter than the spawn radius.
    /// </summary>
    private float destinationOffset = 5;
    /// <summary>
    /// Scale applied to a direction to get an enemy's first destination in CreateEnemies; later
    /// retargeting uses each enemy's own destination value instead.
    /// </summary>
    private float intruderDestination = 10;
    private GameObject[] enemyPrefabs;
    private Transform enemiesParent;
    private Rigidbody player;
    /// <summary>
    /// Distance from the player, along a direction vector, where spawn points are placed; read from
    /// Utility in Start.
    /// </summary>
    private float cameraBounds;
    /// <summary>
    /// Every spawned intruder, alive or dead; dead ones stay here and are reused by
    /// RespawnAfterDeath.
    /// </summary>
    public List<EnemyFarmMode> enemies;
    /// <summary>
    /// Enemies that have started shooting and may be repositioned by RespawnEnemies once they are
    /// out of view and far enough away.
    /// </summary>
    public List<EnemyFarmMode> respawnEnemies;
    private FarmModeManager gameManager;
    private List<float> previousSpeed;
    [HideInInspector]
    public int hideoutIndex;
    /// <summary>
    /// Spawn offsets built by CalculateEnemyDirections; each one holds at most one enemy, tracked
    /// by its isFilled flag.
    /// </summary>
    private List<Direction> directions;
    public List<Vector3> playerPoints;

    [SerializeField]
    private LayerMask allLayersExcludingPlayer;
    public GameObject BarrelThrower;
    public int currBarrelThrowerCount = 0;
    public int maxBarrelThrowerCount = 2;
    void Awake()
    {
        instance = this;
    }
    IEnumerator Start()
    {        
        // Precendence of data initialization
        // EnemyData -> EnemyManagerFarmMode -> FarmModeManager until then the game will be waiting
        // for cow and track to get initialized as well.
        while (PlayerPrefsManager.instance.tutorialState < UIManager.instance.tutorialObjects.Length - 1)
        {
            yield return null;
        }
        // Directions must exist before CreateEnemies iterates them.
        CalculateEnemyDirections();
        player = GameObject.FindWithTag("Player").GetComponent<Rigidbody>();
        enemyPrefabs = Resources.LoadAll<GameObject>("Prefabs/Intruders");
        enemiesParent = GameObject.FindWithTag("IntrudersParent").transform;
        cameraBounds = Utility.instance.cameraBounds;

        enemies = new List<EnemyFarmMode>();
        respawnEnemies = new List<EnemyFarmMode>();

        // gameManager must be set before the coroutines start, because each one waits on its
        // gameState.
        gameManager = FarmModeManager.instance;
        StartCoroutine(CreateEnemies());
        StartCoroutine(RespawnEnemies());

        playerPoints = new List<Vector3>();
        StartCoroutine(AI());
        BarrelThrower = Resources.Load("Prefabs/BarrelThrower") as GameObject;
        PrineRiaLog.Log("Started barrel invoke ");

        // While the saved tutorial state is below 6, Stop halts whatever enemies are in the list
        // at this moment.
        if (PlayerPrefs.GetInt("TutorialState") < 6)
        {
            Stop();
        }
    }

    /// <summary>
    /// The pointer rises on every step after the first, because row is 1. So steps use table
    /// entries 0 to 7 in turn. Traced from (0,1), the list comes out as (0,1), (1,0), (0,-1),
    /// (-1,0), (0,1), (1,2), (0,1), (-1,0). Equal vectors are still separate Direction objects,
    /// each filled on its own.
    /// </summary>
    private void CalculateEnemyDirections()
    {
        int row = 1;
        int targetIndex = 8;
        directions = new List<Direction>();
        float offset = 1;
        float[] offsetProportion = { 1, -1, -1, 1, 1, -1, -1, 1 };
        float[] factorProportion = { -1, -1, 1, 1, 1, -1, -1, 1 };
        int rowIndex = 0;
        int shiftRowTo = row;
        int i = 0;
        float x = 0;
        float z = 1;

        while (i < targetIndex)
        {
            // With row at 1 this is true for every i from 1 on, so the pointer moves forward by
            // one each step.
            if (i == shiftRowTo)
            {
                shiftRowTo = shiftRowTo + row;
                rowIndex++;
            }
            directions.Add(new Direction(x, z));
            x = x + offset * offsetProportion[rowIndex];
            z = z + offset * factorProportion[rowIndex];
            i++;
        }
    }

    /// <summary>
    /// Waits for the spawn gap and a running game, then tries to fill every direction not yet
    /// filled. Any failed sample, incomplete path or rejected destination starts a fresh run, so
    /// failed directions are retried after another gap until all are filled.
    /// </summary>
    IEnumerator CreateEnemies()
    {
        yield return Utility.instance.enemySpawningCallGap;
        yield return new WaitUntil(()=> { return gameManager.gameState == GameState.OnGoing; });
        // One path object is reused; each CalculatePath call overwrites its status.
        NavMeshPath path = new NavMeshPath();
        bool shouldRestart = false;
        foreach (Direction direction in directions)
        {
            if (!direction.isFilled)
            {
                // Example: direction (1,2) with cameraBounds 20 puts the candidate 20 units to the
                // player's right and 40 ahead, snapped within spawnOffset.
                if (NavMesh.SamplePosition(player.position + (player.transform.forward * direction.z + player.transform.right * direction.x) * cameraBounds, out var hit, spawnOffset, NavMesh.AllAreas))
                {
                    NavMesh.CalculatePath(hit.position, player.position, NavMesh.AllAreas, path);
                    if (path.status == NavMeshPathStatus.PathComplete)
                    {
                        // Passing false makes the callee create a new enemy and mark this
                        // direction filled.
                        if(!SetNearestAvailableDestination(hit.position, player.position + intruderDestination * (player.transform.forward * direction.z + player.transform.right * direction.x), false, direction))
                        {
                            shouldRestart = true;
                        }
                    }
                    else
                    {
                        shouldRestart = true;
                    }
                }
                else
                {
                    shouldRestart = true;
                }
            }
        }
        if(shouldRestart)
        {
            // A new coroutine is started and this one ends, so only one CreateEnemies loop runs at
            // a time.
            StartCoroutine(CreateEnemies());
        }
    }

    /// <summary>
    /// The direction is marked filled first, so later CreateEnemies passes skip it. The prefab is
    /// picked at random from Prefabs/Intruders, which must contain at least one prefab.
    /// </summary>
    private void CreateEnemy(Vector3 position, Vector3 destination, Direction direction)
    {
        direction.isFilled = true;
        GameObject enemy = Instantiate(enemyPrefabs[Random.Range(0, enemyPrefabs.Length)], position, Quaternion.identity, enemiesParent);
        EnemyFarmMode mEnemy = new EnemyFarmMode(enemy.transform, direction);
        enemies.Add(mEnemy);
        mEnemy.navmesh.destination = destination;
    }

    /// <summary>
    /// Once per spawn gap, repositions at most one enemy from respawnEnemies. The enemy must not be
    /// rendered, must be farther than its respawnDistance from the player, and must get a reachable
    /// spawn point in its own direction.
    /// </summary>
    IEnumerator RespawnEnemies()
    {
        yield return new WaitUntil(()=> { return gameManager.gameState == GameState.OnGoing; });
        yield return Utility.instance.enemySpawningCallGap;
        if (respawnEnemies.Count > 0)
        {
            NavMeshPath path = new NavMeshPath();
            for (int i = 0; i < respawnEnemies.Count; i++)
            {
                if (!respawnEnemies[i].renderer.isVisible)
                {
                    if (Vector3.Distance(player.position, respawnEnemies[i].transform.position) > respawnEnemies[i].respawnDistance)
                    {
                        if (NavMesh.SamplePosition(player.position + (player.transform.forward * respawnEnemies[i].direction.z + player.transform.right * respawnEnemies[i].direction.x) * cameraBounds, out var hit, spawnOffset, NavMesh.AllAreas))
                        {
                            NavMesh.CalculatePath(hit.position, player.position, NavMesh.AllAreas, path);
                            if (path.status == NavMeshPathStatus.PathComplete)
                            {
                                if (SetNearestAvailableDestination(hit.position, player.position + respawnEnemies[i].destination * (player.transform.forward * respawnEnemies[i].direction.z + player.transform.right * respawnEnemies[i].direction.x), true, null, respawnEnemies[i]))
                                {
                                    // RespawnEnemy has just removed this entry from the list, so
                                    // stopping here keeps the index from skipping the next
                                    // element. It also limits moves to one per cycle.
                                    break;
                                }
                            }
                        }
                    }
                }
            }
        }
        // Restarts itself unconditionally, so respawning keeps running for the component's
        // lifetime.
        StartCoroutine(RespawnEnemies());
    }

    private void SpawnBarrelThrower()
    {
        PrineRiaLog.Log("Stee");
        // Does nothing once the throwers counted in currBarrelThrowerCount reach the maximum.
        if (currBarrelThrowerCount >= maxBarrelThrowerCount)
        {
            return;
        }
        // Places the thrower on the NavMesh point nearest the player, within spawnOffset; if none
        // is found, nothing spawns.
        if (NavMesh.SamplePosition(player.position, out var hit, spawnOffset, NavMesh.AllAreas))
        {
            Instantiate(BarrelThrower, hit.position, Quaternion.identity);
            PrineRiaLog.LogError("Barrel thrower spawned");
        }
    }

    /// <summary>
    /// Spawns at the given point without NavMesh snapping and counts it; barrelDeath decrements the
    /// same counter.
    /// </summary>
    private void SpawnBarrelThrower(Vector3 pos)
    {
        if (currBarrelThrowerCount >= maxBarrelThrowerCount)
        {
            return;
        }
        Instantiate(BarrelThrower, pos, Quaternion.identity);
        PrineRiaLog.LogError("Barrel thrower spawned");
        currBarrelThrowerCount++;
    }

    /// <summary>
    /// Moves a live enemy to a new spot without recreating it. Warp teleports the agent, and the
    /// new destination is set only after the warp, so it applies from the new position.
    /// </summary>
    private void RespawnEnemy(EnemyFarmMode enemy, Vector3 position, Vector3 destination)
    {
        respawnEnemies.Remove(enemy);
        enemy.navmesh.Warp(position);
        // Assigned Far and then Near; Near is the value AI sees next.
        enemy.movementState = EnemyMovementState.Far;
        enemy.movementState = EnemyMovementState.Near;
        enemy.navmesh.destination = destination;

        // With the hideout closed, the respawned enemy goes to a distraction point instead of
        // chasing.
        if (gameManager.hideOutState == HideOutState.OPEN)
        {
            enemy.state = EnemyState.FollowingCow;
        }
        else
        {
            enemy.state = EnemyState.Distracted;
            instance.SetDistractedDestination(enemy);
        }
    }

    /// <summary>
    /// Runs once per physics step while the game is ongoing and the player is riding. Only enemies
    /// following the cow are handled. A Near enemy that can shoot switches to Shoot and starts the
    /// minimum-shooting timer. A Shoot enemy keeps attacking until the timer sets
    /// shouldStopShooting; after that it chases again as soon as ShouldEnemyShoot fails.
    /// </summary>
    IEnumerator AI()
    {
        // Waiting for a fixed update before the state check keeps each restart from running again
        // in the same frame.
        yield return new WaitForFixedUpdate();
        yield return new WaitUntil(() => { return gameManager.gameState == GameState.OnGoing; });
        if (gameManager.State == GameplayState.RIDING)
        {
            foreach (EnemyFarmMode enemy in enemies)
            {
                if (enemy.state == EnemyState.FollowingCow)
                {
                    if (enemy.movementState == EnemyMovementState.Shoot)
                    {
                        if (enemy.shouldStopShooting)
                        {
                            if (ShouldEnemyShoot(enemy))
                            {
                                // The Contains check keeps an enemy from being listed twice in
                                // respawnEnemies.
                                if (!respawnEnemies.Contains(enemy))
                                {
                                    respawnEnemies.Add(enemy);
                                }
                                enemy.navmesh.isStopped = true;
                                enemy.Attack();                                

                                enemy.transform.LookAt(player.transform);
                            }
                            else
                            {                                
                                // Retargets to a point offset from the player by the enemy's own
                                // direction scaled by its destination value. If that point fails
                                // the checks, the old destination is kept.
                                SetNearestAvailableDestination(enemy, player.position + enemy.destination * (player.transform.forward * enemy.direction.z + player.transform.right * enemy.direction.x));
                                enemy.movementState = EnemyMovementState.Near;
                                enemy.navmesh.isStopped = false;
                                enemy.PlayAnimation("Run");
                            }
                        }
                        else
                        {
                            if (!respawnEnemies.Contains(enemy))
                            {
                                respawnEnemies.Add(enemy);
                            }
                            enemy.navmesh.isStopped = true;
                            enemy.Attack();                           
                                                        
                            enemy.transform.LookAt(player.transform);
                        }
                    }
                    else if (enemy.movementState == EnemyMovementState.Near)
                    {
                        if (ShouldEnemyShoot(enemy))
                        {                            
                            // Cleared here and set back to true by ToggleEnemyShootOffset after
                            // minShootingTime, which gives each burst a minimum length.
                            enemy.shouldStopShooting = false;
                            StartCoroutine(ToggleEnemyShootOffset(enemy));
                            enemy.movementState = EnemyMovementState.Shoot;
                            if (!respawnEnemies.Contains(enemy))
                            {
                                respawnEnemies.Add(enemy);
                            }
                            enemy.navmesh.isStopped = true;
                            enemy.PlayAnimation("Attack");                                

                            enemy.transform.LookAt(player.transform);
                        }
                        else
                        {                            
                            SetNearestAvailableDestination(enemy, player.position + enemy.destination * (player.transform.forward * enemy.direction.z + player.transform.right * enemy.direction.x));
                            enemy.navmesh.isStopped = false;
                            enemy.PlayAnimation("Run");                       
                        }
                    }
                    else
                    {
                        // Any movement state other than Shoot or Near, such as Far, is only
                        // logged.
                        PrineRiaLog.LogError("Undefined State");
                    }
                }
            }
        }
        // Restarts itself after each pass, so the AI loop never ends on its own.
        StartCoroutine(AI());
    }

    /// <summary>
    /// Coin flies 15 units from the spawn position along mdirections[directionIndex] in the ride's frame (x =
    /// right, y = forward); directionIndex must be a valid index into mdirections.
    /// </summary>
    public IEnumerator SpawnCoinWithDelay(GameObject coin, float mTime, Vector3 position, int directionIndex, System.Action<GameObject> mCallback, List<Vector2> mdirections)
    {
        yield return new WaitForSeconds(mTime);

        // The coin is tilted -90 degrees on x and spun to random y and z angles; the AwayTweener
        // added here moves it and receives the callback.
        var tweener = Instantiate(coin, position, Quaternion.Euler(new Vector3(-90, Random.Range(0f, 360f), Random.Range(0f, 360f)))).AddComponent<AwayTweener>();

        // Example: with an entry of (1,0) the target is 15 units to the player's right, and with
        // (0,-1) it is 15 units behind.
        tweener.target = position + (player.transform.right * mdirections[directionIndex].x + player.transform.forward * mdirections[directionIndex].y) * 15;
        tweener.action = mCallback;
    }

    /// <summary>
    /// True only when the enemy is on screen, closer than its shootDistance, and at the height of
    /// the player's platform.
    /// </summary>
    private bool ShouldEnemyShoot(EnemyFarmMode enemy)
    {
        return enemy.renderer.isVisible && Vector3.Distance(enemy.transform.position, player.position) < enemy.shootDistance && IsEnemyOnSamePlatform(enemy.transform.position.y);
    }

    /// <summary>
    /// Waits Utility.minShootingTime, then lets AI end the enemy's shooting burst.
    /// </summary>
    IEnumerator ToggleEnemyShootOffset(EnemyFarmMode enemy)
    {
        yield return Utility.instance.minShootingTime;
        enemy.shouldStopShooting = true;
    }

    /// <summary>
    /// Accepts a destination only when its snapped point is on the player's platform and has
    /// complete paths to both the player and the spawn position. Only then does it create the enemy
    /// (direction required) or move an existing one (enemy required), and return true. Every failed
    /// check returns false and changes nothing.
    /// </summary>
    private bool SetNearestAvailableDestination(Vector3 enemyPosition, Vector3 destination, bool isAlreadyActive, Direction direction = null, EnemyFarmMode enemy = null)
    {
        NavMeshPath path = new NavMeshPath();
        if (NavMesh.SamplePosition(destination, out var hit, destinationOffset, NavMesh.AllAreas) && IsEnemyOnSamePlatform(hit.position.y))
        {
            NavMesh.CalculatePath(hit.position, player.position, NavMesh.AllAreas, path);
            if (path.status == NavMeshPathStatus.PathComplete)
            {
                NavMesh.CalculatePath(hit.position, enemyPosition, NavMesh.AllAreas, path);
                if (path.status == NavMeshPathStatus.PathComplete)
                {
                    if (isAlreadyActive)
                    {
                        RespawnEnemy(enemy, enemyPosition, hit.position);
                    }
                    else
                    {
                        CreateEnemy(enemyPosition, hit.position, direction);
                    }
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Runs the same checks as the creating overload, but only changes a live enemy's destination.
    /// When a check fails, the agent keeps its current destination.
    /// </summary>
    private void SetNearestAvailableDestination(EnemyFarmMode enemy, Vector3 point)
    {
        NavMeshPath path = new NavMeshPath();
        if (NavMesh.SamplePosition(point, out var hit, destinationOffset, NavMesh.AllAreas) && IsEnemyOnSamePlatform(hit.position.y))
        {
            NavMesh.CalculatePath(hit.position, player.position, NavMesh.AllAreas, path);
            if (path.status == NavMeshPathStatus.PathComplete)
            {
                NavMesh.CalculatePath(hit.position, enemy.transform.position, NavMesh.AllAreas, path);
                if (path.status == NavMeshPathStatus.PathComplete)
                {
                    enemy.navmesh.destination = hit.position;
                }
            }
        }
    }

    /// <summary>
    /// Brings a dead enemy back at newPosition. With the hideout open, the enemy must get a
    /// reachable destination on the player's platform, or the whole respawn wait is started again.
    /// With the hideout closed, it comes back distracted without any path check.
    /// </summary>
    private void SetNearestAvailableDestinationAfterDeath(EnemyFarmMode enemy, Vector3 point, Vector3 newPosition)
    {
        if (gameManager.hideOutState == HideOutState.OPEN)
        {
            NavMeshPath path = new NavMeshPath();
            if (NavMesh.SamplePosition(point, out var hit, destinationOffset, NavMesh.AllAreas) && IsEnemyOnSamePlatform(hit.position.y))
            {
                NavMesh.CalculatePath(hit.position, player.position, NavMesh.AllAreas, path);
                if (path.status == NavMeshPathStatus.PathComplete)
                {
                    enemy.gameObject.SetActive(true);
                    enemy.navmesh.Warp(newPosition);
                    enemy.navmesh.isStopped = false;
                    // Far then Near leaves the enemy in Near, so AI handles it as a chaser on the
                    // next pass.
                    enemy.movementState = EnemyMovementState.Far;
                    enemy.movementState = EnemyMovementState.Near;
                    enemy.state = EnemyState.FollowingCow;
                    enemy.navmesh.destination = hit.position;
                }
                else
                {
                    // Retrying goes through RespawnAfterDeath, so the enemy waits the full respawn
                    // time again while hidden.
                    StartCoroutine(RespawnAfterDeath(enemy));
                }
            }
            else
            {
                StartCoroutine(RespawnAfterDeath(enemy));
            }
        }
        else
        {
            enemy.gameObject.SetActive(true);
            enemy.navmesh.Warp(newPosition);
            enemy.navmesh.isStopped = false;
            enemy.movementState = EnemyMovementState.Far;
            enemy.movementState = EnemyMovementState.Near;
            enemy.state = EnemyState.Distracted;
            enemy.PlayAnimation("Run");
            SetDistractedDestination(enemy);
        }
    }

    /// <summary>
    /// Finds the listed platform height within 1 unit of the player's y; when several match, the
    /// last one wins. Example: player at 5.4 with heights 0, 5 and 10 gives 5; an enemy at 5.8
    /// passes, and one at 10 fails. A result of 0 is treated as no match, so this returns false.
    /// </summary>
    private bool IsEnemyOnSamePlatform(float enemyHeight)
    {
        float height = 0;
        float h;
        foreach (float item in EnemyData.instance.possibleEnemyHeights)
        {
            h = item;
            if (Mathf.Abs(player.position.y - h) < 1f)
            {
                height = h;
            }
        }
        if (height == 0)
        {
            return false;
        }

        if (Mathf.Abs(enemyHeight - height) < 1f)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Only enemies with an active, enabled agent are touched, so dead enemies with disabled agents
    /// are skipped.
    /// </summary>
    public void Stop()
    {
        foreach (EnemyFarmMode enemy in enemies)
        {
            if (enemy.navmesh.isActiveAndEnabled)
            {
                enemy.PlayAnimation("Idle");
                enemy.navmesh.isStopped = true;
            }
        }
    }

    /// <summary>
    /// Only followers and enemies held by cow dung start moving again; distracted enemies stay
    /// stopped.
    /// </summary>
    public void Resume()
    {
        foreach (EnemyFarmMode enemy in enemies)
        {
            if (enemy.navmesh.isActiveAndEnabled)
            {
                if (enemy.state == EnemyState.FollowingCow  || enemy.state == EnemyState.HeldByCowDung)
                {
                    enemy.navmesh.isStopped = false;
                }
            }
        }
    }

    /// <summary>
    /// Sends every chaser to a random distraction point of the current hideout; enemies in other
    /// states are left alone.
    /// </summary>
    public void DistractEnemies()
    {
        foreach (EnemyFarmMode enemy in enemies)
        {
            if (enemy.state == EnemyState.FollowingCow)
            {
                enemy.state = EnemyState.Distracted;
                SetDistractedDestination(enemy);
            }
        }
    }

    /// <summary>
    /// Random.Range excludes its upper bound, so the index always falls inside the hideout's list.
    /// The list must not be empty.
    /// </summary>
    public void SetDistractedDestination(EnemyFarmMode enemy)
    {
        enemy.navmesh.isStopped = false;
        enemy.PlayAnimation("Run");
        enemy.movementState = EnemyMovementState.Far;
        enemy.movementState = EnemyMovementState.Near;
        enemy.SetDistractedDestination(EnemyData.instance.distractedDestinations[hideoutIndex][Random.Range(0, EnemyData.instance.distractedDestinations[hideoutIndex].Count)]);
    }

    /// <summary>
    /// Only flips the state; the enemies keep their distraction destination until AI retargets
    /// them. SetDistractedDestination left them in Near, so AI handles them on its next pass.
    /// </summary>
    public void StopDistraction()
    {
        foreach (EnemyFarmMode enemy in enemies)
        {
            if (enemy.state == EnemyState.Distracted)
            {
                enemy.state = EnemyState.FollowingCow;
            }
        }
    }

    /// <summary>
    /// The Dead check makes repeated calls harmless. Removing the enemy from respawnEnemies stops
    /// RespawnEnemies from warping it while it is dying.
    /// </summary>
    public void DieWithoutHit(EnemyFarmMode enemy)
    {
        if (enemy.state != EnemyState.Dead)
        {
            enemy.state = EnemyState.Dead;
            enemy.navmesh.isStopped = true;
            respawnEnemies.Remove(enemy);
            Die(enemy);
        }
    }

    /// <summary>
    /// The hierarchy here is fixed: g has the Rigidbody and a child named HitEffect, its parent
    /// holds EnemyBarrelThrower, and its grandparent is the position slot. That slot goes back to
    /// BarrelThrowerManager's free positions, and the manager's count drops by one.
    /// </summary>
    public void DieBarrelThrower(GameObject g)
    {
        Debug.Log("DieBarrelThrower Executed... name is : "+g.tag);

        string vfx = "HitEffect";
        var hitVfx = g.transform.FindChild(vfx).GetComponent<ParticleSystem>();
        if (!hitVfx.isPlaying)
        {
            hitVfx.Play();
        }

        PrineRiaLog.Log("Hitting barrelDeath thrower");
        g.GetComponent<Rigidbody>().isKinematic = false;
        g.GetComponent<Rigidbody>().useGravity = true;
        g.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
        g.transform.parent.GetComponent<EnemyBarrelThrower>().currentState = EnemyBarrelThrower.EnemyState.DIE;
        g.transform.parent.GetComponent<EnemyBarrelThrower>().Trail.SetActive(true);
        g.transform.parent.GetComponent<EnemyBarrelThrower>().anim.Play("barreldie");

        // The impulse of 3000 to 5000 pushes up and backward, opposite the thrower's forward.
        g.GetComponent<Rigidbody>().AddForce((g.transform.up - g.transform.forward) * Random.Range(3000f, 5000f), ForceMode.Impulse);
        BarrelThrowerManager.instance.availablePositions.Add(g.transform.parent.parent.gameObject);

        BarrelThrowerManager.instance.currentBarrelThrowerPositions.Remove(g.transform.parent.parent.gameObject);
        BarrelThrowerManager.instance.CurrentCount--;
        PrineRiaLog.LogError(" thrower "+BarrelThrowerManager.instance.CurrentCount ); 
        StartCoroutine(barrelDeath(g));
    }
    /// <summary>
    /// Hands the enemy from the agent to physics: the agent is stopped and disabled, the rigidbody
    /// becomes dynamic with gravity, and a random impulse of 3000 to 5000 flings it up and
    /// backward. Death then waits dieTime before scoring and hiding it.
    /// </summary>
    public void Die(EnemyFarmMode enemy)
    {
        if (!enemy.hitEffect.isPlaying)
        {
            enemy.hitEffect.Play();
        }
        Debug.Log(" ----- Die Die Die ---- EnemyManagerFarmMode...  Executed--- ");
        enemy.navmesh.isStopped = true;
        enemy.navmesh.enabled = false;
        enemy.rigidbody.isKinematic = false;
        enemy.rigidbody.useGravity = true;
        enemy.rigidbody.interpolation = RigidbodyInterpolation.Interpolate;
        enemy.rigidbody.AddForce((enemy.transform.up - enemy.transform.forward) * Random.Range(3000f, 5000f), ForceMode.Impulse);
        enemy.animation.Play("Hit");
        enemy.trail.SetActive(true);
        StartCoroutine(Death(enemy));
    }

    /// <summary>
    /// Scores the kill and drops 15 coins at the body's x and z, using the player's height. This
    /// happens only if g still exists and its parent is active; the parent is then destroyed. The
    /// thrower counter drops in every case.
    /// </summary>
    IEnumerator barrelDeath(GameObject g)
    {
        yield return Utility.instance.dieTime;
        if (g != null && g.transform.parent.gameObject.activeInHierarchy)
        {
            CoinSpawner.instance.SpawnCoins(new Vector3(g.transform.position.x, player.position.y, g.transform.position.z),15);
            PlayerData.instance.ChangeValue("EnemyHits", 1);
            PlayerData.instance.ChangeValueWithoutUI("EnemyHitsObjectives", 1);
            Destroy(g.transform.parent.gameObject);
        }
        currBarrelThrowerCount--;
    }

    /// <summary>
    /// The enemy object is not destroyed. It is scored, reset to a kinematic, hidden state and then
    /// respawned through RespawnAfterDeath, so the enemies list keeps a fixed set of objects.
    /// </summary>
    IEnumerator Death(EnemyFarmMode enemy)
    {
        yield return Utility.instance.dieTime;
        // The agent is turned back on here, before the rigidbody is made kinematic again.
        enemy.navmesh.enabled = true;
        PlayerData.instance.ChangeValue("EnemyHits", 1);
        PlayerData.instance.ChangeValueWithoutUI("EnemyHitsObjectives", 1);
        ObjectivesManager.Instance.UpdateObjective();
        CoinSpawner.instance.SpawnCoins(new Vector3(enemy.rigidbody.position.x,player.position.y, enemy.rigidbody.position.z));

        enemy.rigidbody.isKinematic = true;
        enemy.rigidbody.useGravity = false;
        enemy.trail.SetActive(false);
        enemy.gameObject.SetActive(false);
        enemy.Reset();
        enemy.rigidbody.interpolation = RigidbodyInterpolation.None;
        StartCoroutine(RespawnAfterDeath(enemy));
    }

    /// <summary>
    /// After the respawn delay and a running game, samples a spawn point in the enemy's own
    /// direction. The point needs a complete path to the player. If it fails, the coroutine
    /// restarts itself, so it keeps retrying until a point is found.
    /// </summary>
    IEnumerator RespawnAfterDeath(EnemyFarmMode enemy)
    {
        yield return Utility.instance.enemyRespawnTime;
        yield return new WaitUntil(() => { return gameManager.gameState == GameState.OnGoing; });
        NavMeshPath path = new NavMeshPath();
        if (NavMesh.SamplePosition(player.position + (player.transform.forward * enemy.direction.z + player.transform.right * enemy.direction.x) * cameraBounds, out var hit, spawnOffset, NavMesh.AllAreas))
        {
            NavMesh.CalculatePath(hit.position, player.position, NavMesh.AllAreas, path);
            if (path.status == NavMeshPathStatus.PathComplete)
            {
                SetNearestAvailableDestinationAfterDeath(enemy, player.position + enemy.destination * (player.transform.forward * enemy.direction.z + player.transform.right * enemy.direction.x), hit.position);
            }
            else
            {
                StartCoroutine(RespawnAfterDeath(enemy));
            }
        }
        else
        {
            StartCoroutine(RespawnAfterDeath(enemy));
        }
    }
}

/// <summary>
/// A spawn offset in the player's frame: x along the player's right, z along the player's forward.
/// The offset is multiplied by cameraBounds for spawn points and by a destination scale for
/// targets.
/// </summary>
[System.Serializable]
public class Direction
{
    public float x;
    public float z;
    /// <summary>
    /// Set by CreateEnemy and never cleared here, so each direction spawns at most one enemy
    /// through CreateEnemies.
    /// </summary>
    public bool isFilled;

    public Direction(float x,float z)
    {
        this.x = x;
        this.z = z;
    }
}
