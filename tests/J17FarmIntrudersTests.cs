// Issue 9: farm intruders (J17). The farm is laid out as in FarmModeTests (the cow running on a
// ground plane, its camera, managers and HUD), with the intruder, gang and barrel-thrower prefabs
// as their author built them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class J17FarmIntrudersTests : World
{
    GameObject root, cow, cowBody;
    FarmModeManager farm;
    UIManager ui;
    CollisionManagerFarm collisions;
    Transform distractions;

    GameObject Obj(string name, Transform parent = null, Vector3 position = default)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent ?? root.transform);
        go.transform.localPosition = position;
        return go;
    }

    /// <summary>The farm of a returning player; the spawner waits for the tutorial's last step.</summary>
    void BuildFarm(int tutorialState = 12, bool intruders = true)
    {
        EngineHost.Reset("Farm");
        PlayerPrefs.SetInt("TutorialState", tutorialState);
        foreach (string seen in new[] { "farmviewtutorial", "Music", "HIDEOUTTUTORIAL", "FRONTHITTUTORIAL" })
            PlayerPrefs.SetInt(seen, 1);
        new GameObject("AudioController").AddComponent<AudioController>();
        EngineHost.RegisterResource("Prefabs/Intruders/Farmer", IntruderPrefab());

        root = new GameObject("Farm");
        root.SetActive(false);
        GameObject ground = Obj("Ground", null, new Vector3(0f, -5f, 0f));
        ground.layer = 9;
        ground.AddComponent<BoxCollider>().size = new Vector3(800f, 10f, 800f);
        cow = Obj("Cow", null, new Vector3(0f, 0.5f, 0f));
        cow.tag = "Player";
        cow.AddComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotation;
        collisions = cow.AddComponent<CollisionManagerFarm>();
        Transform rays = Obj("RaycastPoints", cow.transform).transform;
        Obj("Front", rays, new Vector3(0f, 0f, 1f));
        Obj("Back", rays, new Vector3(0f, 0f, -1f));
        cowBody = Obj("Player", cow.transform);
        cowBody.AddComponent<BoxCollider>().size = new Vector3(1f, 1f, 2f);
        Animation clips = cowBody.AddComponent<Animation>();
        foreach (string clip in new[] { "Idle", "Run", "Left", "Right", "Hit", "Die" })
            EngineHost.AddAnimationClip(clips, clip, clip == "Hit" ? 0.6f : 1f, clip != "Hit" && clip != "Die");
        Wire(cowBody.AddComponent<PlayerAnimation>());
        foreach (string part in new[] { "PlayerWithJetpack", "PlayerWithSkateboard", "RayStartPoint", "ShockWave", "GPSArrow" })
            Obj(part, cow.transform).SetActive(!part.StartsWith("PlayerWith"));
        cow.transform.Find("ShockWave").gameObject.AddComponent<SphereCollider>().isTrigger = true;
        GameObject camera = Obj("Camera", Obj("CameraRig").transform, new Vector3(0f, 5f, -10f));
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        camera.AddComponent<CameraFollower>();
        foreach (string tag in new[] { "CoinsParent", "PowerupPositions", "Windmills", "IntrudersParent", "TutorialScreens" })
            Obj(tag).tag = tag;
        for (int i = 0; i < 10; i++) Obj("Tutorial", root.transform.Find("TutorialScreens")).SetActive(false);
        collisions.initalZone = Obj("Zone0").transform;

        // Where intruders run while the cow hides in field 0. They walk at the cow's level; with no
        // such platform none finds a place beside the cow.
        distractions = Obj("Distractions0").transform;
        Obj("Point", distractions, new Vector3(-80f, 0.5f, 0f));
        Obj("Point", distractions, new Vector3(80f, 0.5f, 0f));
        GameObject managers = Obj("Managers");
        EnemyData data = managers.AddComponent<EnemyData>();
        if (intruders) data.possibleEnemyHeights.Add(0.5f);
        data.distractionPoints = new[] { distractions };
        managers.AddComponent<EnemyManagerFarmMode>();

        ui = Obj("HUD").AddComponent<UIManager>();
        Wire(ui);
        ui.BuyObjectiveButtons = new GameObject[20];
        for (int i = 0; i < 20; i++) ui.BuyObjectiveButtons[i] = Obj("Buy", ui.transform);
        Set(Field(ui, "objectiveUI"), "objectiveText", new[] { Obj("T").AddComponent<Text>(), Obj("T").AddComponent<Text>(), Obj("T").AddComponent<Text>() });
        farm = Obj("FarmModeManager").AddComponent<FarmModeManager>();
        Wire(farm);
        Set(farm, "playerObstacles", (LayerMask)(1 << 9));
        Set(farm, "collisionManager", collisions);
        farm.Marker = new GameObject[20];
        for (int i = 0; i < 20; i++) farm.Marker[i] = Obj("Marker", farm.transform);
        farm.playerSpawnPoints = new List<PlayerSpawnPoint> { new PlayerSpawnPoint { position = cow.transform.position, zone = collisions.initalZone } };
        farm.cameraTarget.transform.SetParent(cow.transform);
        farm.cameraTarget.transform.localPosition = new Vector3(0f, 5f, -10f);
        root.SetActive(true);
    }

    static GameObject Child(string name, GameObject parent, bool active = true)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        go.SetActive(active);
        return go;
    }

    /// <summary>The heavy body a blow throws, and its clips.</summary>
    static Animation Body(GameObject go, GameObject model, params string[] clips)
    {
        Rigidbody rb = go.AddComponent<Rigidbody>();
        rb.isKinematic = true;
        rb.useGravity = false;
        rb.mass = 100f;
        Animation anim = model.AddComponent<Animation>();
        foreach (string clip in clips) EngineHost.AddAnimationClip(anim, clip, 1f, clip == "Run" || clip == "Idle" || clip == "Attack" || clip == "barrelidle");
        return anim;
    }

    /// <summary>The trigger in which the cow strikes the one it belongs to.</summary>
    static void Reach(GameObject go, string tag, float radius)
    {
        go.tag = tag;
        SphereCollider sphere = go.AddComponent<SphereCollider>();
        sphere.isTrigger = true;
        sphere.radius = radius;
    }

    /// <summary>An intruder: agent on the root, its body below, hit point and effects.</summary>
    static GameObject IntruderPrefab()
    {
        GameObject root = EngineHost.CreatePrefab("Intruder");
        root.AddComponent<NavMeshAgent>().speed = 5f;
        GameObject body = Child("Body", root);
        body.AddComponent<SkinnedMeshRenderer>();
        Body(body, body, "Idle", "Run", "Attack", "Hit");
        Child("HitPoint", root).transform.localPosition = new Vector3(0f, 0f, 1f);
        Child("HitEffect", root).AddComponent<ParticleSystem>();
        Child("Trail", root, false);
        Reach(Child("Reach", root), "Enemy", 10f);
        return root;
    }

    /// <summary>A gang of three, each an agent with its body and model below it.</summary>
    static GameObject GangPrefab()
    {
        GameObject gang = EngineHost.CreatePrefab("Gang");
        for (int i = 0; i < 3; i++)
        {
            GameObject member = Child("Member", gang), body = Child("Body", member);
            member.transform.localPosition = new Vector3(3f * (i - 1), 0f, 0f);
            member.AddComponent<NavMeshAgent>().speed = 5f;
            Body(body, Child("Model", body), "Idle", "Run", "Attack", "Hit");
            member.AddComponent<EnemyGang>().trail = Child("Trail", member, false);
            Reach(Child("Reach", member), "EnemyGang", 5f);
        }
        return gang;
    }

    /// <summary>Barrel throwers on the anchors: the body (struck by the cow) holds the model, whose
    /// animation events throw the barrel in its hand.</summary>
    BarrelThrowerManager Throwers(int life, params Vector3[] anchors)
    {
        GameObject thrower = EngineHost.CreatePrefab("BarrelThrower");
        GameObject body = Child("Body", thrower), model = Child("Model", body);
        Reach(body, "EnemyBarrel", 5f);
        Child("HitEffect", body).AddComponent<ParticleSystem>();
        IntruderParticleSystemManager events = model.AddComponent<IntruderParticleSystemManager>();
        Set(events, "particleSystem", Child("Dust", model).AddComponent<ParticleSystem>());
        Set(events, "renderer", model.AddComponent<SkinnedMeshRenderer>());
        EnemyBarrelThrower enemy = events.Parent = thrower.AddComponent<EnemyBarrelThrower>();
        enemy.anim = Body(body, model, "barrelidle", "Throw", "barrelhit", "barreldie");
        enemy.barrel = Child("Barrel", model, false);
        enemy.barrel.AddComponent<SphereCollider>().radius = 0.5f;
        enemy.barrel.AddComponent<Rigidbody>().isKinematic = true;
        enemy.Trail = Child("Trail", body, false);
        enemy.life = life;
        EngineHost.RegisterResource("Prefabs/BarrelThrower", thrower);
        BarrelThrowerManager manager = Obj("BarrelThrowers").AddComponent<BarrelThrowerManager>();
        foreach (Vector3 at in anchors) Obj("Anchor", manager.transform, at);
        return manager;
    }

    GameObject Box(string tag, Vector3 position, Vector3 size)
    {
        GameObject go = Obj(tag, null, position);
        go.tag = tag;
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.size = size;
        box.isTrigger = true;
        return go;
    }

    EnemyManagerFarmMode Spawner { get { return EnemyManagerFarmMode.instance; } }

    /// <summary>The eight spawn slots in the cow's frame (x right, z forward), in spawn order.</summary>
    static readonly float[,] Slots = { { 0, 1 }, { 1, 0 }, { 0, -1 }, { -1, 0 }, { 0, 1 }, { 1, 2 }, { 0, 1 }, { -1, 0 } };

    /// <summary>The point the given multiple of the intruder's slot away from the cow.</summary>
    Vector3 BesideCow(EnemyFarmMode enemy, float distance)
    {
        Transform t = cow.transform;
        return t.position + (t.right * enemy.direction.x + t.forward * enemy.direction.z) * distance;
    }

    float Away(Component c) { return Vector3.Distance(c.transform.position, cow.transform.position); }

    static float Flat(Vector3 a, Vector3 b) { return Vector2.Distance(new Vector2(a.x, a.z), new Vector2(b.x, b.z)); }

    static int Data(string key) { return PlayerData.instance.currentData[key]; }

    Transform Coins { get { return GameObject.FindWithTag("CoinsParent").transform; } }

    [Fact]
    public void IntrudersSpawnInTheEightSlotsShootTheCowAndOneItStrikesIsThrownLeavesACoinAndComesBack()
    {
        BuildFarm();
        // After the spawning gap each slot has an intruder cameraBounds (50) from the cow, running
        // for its own side of the cow, destination (10) away.
        Assert.True(EngineHost.RunUntil(() => Spawner.enemies.Count == 8, 3f));
        for (int i = 0; i < 8; i++)
        {
            EnemyFarmMode enemy = Spawner.enemies[i];
            Assert.True(enemy.direction.x == Slots[i, 0] && enemy.direction.z == Slots[i, 1]);
            Assert.InRange(Vector3.Distance(enemy.transform.position, BesideCow(enemy, 50f)), 0f, 0.5f);
            Assert.InRange(Vector3.Distance(enemy.navmesh.destination, BesideCow(enemy, 10f)), 0f, 0.5f);
        }

        // Those ahead meet the cow: in sight and within shootDistance (20) they stop and shoot, each
        // taking a health point a physics step.
        Assert.True(EngineHost.RunUntil(() => Spawner.enemies.Exists(e => e.movementState == EnemyMovementState.Shoot), 3f));
        List<EnemyFarmMode> shooters = Spawner.enemies.FindAll(e => e.movementState == EnemyMovementState.Shoot);
        Assert.All(shooters, e => Assert.True(e.navmesh.isStopped && e.animation.IsPlaying("Attack") && e.renderer.isVisible && Away(e.transform) < 20f));
        int health = Data("Health");
        EngineHost.Advance(0.1f);
        Assert.Equal(health - 5 * shooters.Count, Data("Health"));

        // The cow lunges at one in reach; its blow (the OnHit event) throws it up and away.
        Assert.True(EngineHost.RunUntil(() => PlayerFarmMode.instance.isHitInProgress, 2f));
        EnemyFarmMode hit = Spawner.enemies.Single(e => e.state == EnemyState.Dead);
        Vector3 stood = hit.transform.position;
        EngineHost.FireAnimationEvent(cowBody, "OnHit");
        EngineHost.FireAnimationEvent(cowBody, "OnHitCompleted");
        Assert.True(hit.trail.activeSelf && hit.hitEffect.isPlaying && hit.animation.IsPlaying("Hit") && !hit.navmesh.enabled);
        Assert.InRange(hit.rigidbody.velocity.y, 30f, 50f);

        // dieTime (1.5 s) later it is hidden and pays a hit and a coin, at the cow's height where
        // the body flew to.
        EngineHost.Advance(1.45f);
        Assert.True(hit.gameObject.activeSelf && Coins.childCount == 0);
        EngineHost.Advance(0.1f);
        Assert.False(hit.gameObject.activeSelf);
        Assert.Equal(1, Data("EnemyHits"));
        Transform coin = Assert.Single(Coins.Cast<Transform>());
        Assert.Equal(cow.transform.position.y, coin.position.y, 3);
        Assert.True(Flat(coin.position, stood) > 30f);

        // enemyRespawnTime (5 s) later it is back in its slot, body in place, chasing the cow.
        Assert.False(EngineHost.RunUntil(() => hit.gameObject.activeSelf, 4.85f));
        Assert.True(EngineHost.RunUntil(() => hit.gameObject.activeSelf, 0.2f));
        Assert.InRange(Vector3.Distance(hit.transform.position, BesideCow(hit, 50f)), 0f, 1f);
        Assert.True(hit.state == EnemyState.FollowingCow && hit.navmesh.enabled && !hit.navmesh.isStopped);
        Assert.True(hit.rigidbody.isKinematic && hit.rigidbody.transform.localPosition == Vector3.zero);
    }

    [Fact]
    public void PauseHoldsTheIntrudersAndAHideoutSendsThemToItsDistractionPointsUntilItsTimeEnds()
    {
        BuildFarm();
        GameObject field = Box("FieldExit", new Vector3(6f, 0.5f, 24f), new Vector3(20f, 4f, 20f));
        field.name = "Field0";
        Box("Field", Vector3.zero, new Vector3(16f, 4f, 8f)).transform.SetParent(field.transform, false);
        GameObject timer = (GameObject)Field(ui, "hideoutUIObject");
        EngineHost.AddAnimationClip(timer.AddComponent<Animation>(), "Hideout", 1f);
        Set(timer.AddComponent<EndHideout>(), "player", collisions);
        Assert.True(EngineHost.RunUntil(() => Spawner.enemies.Count == 8, 3f));

        // Paused, every intruder stands idle where it is; resumed, they walk on.
        ui.Pause();
        Vector3[] at = Spawner.enemies.Select(e => e.transform.position).ToArray();
        EngineHost.Advance(1f);
        Assert.Equal(at, Spawner.enemies.Select(e => e.transform.position));
        Assert.All(Spawner.enemies, e => Assert.True(e.navmesh.isStopped && e.animation.IsPlaying("Idle")));
        ui.Resume();
        EngineHost.Advance(0.1f);
        Assert.All(Spawner.enemies, e => Assert.True(!e.navmesh.isStopped && e.animation.IsPlaying("Run")));

        // The cow hides in field 0: each intruder runs for one of that field's distraction points.
        Assert.True(EngineHost.RunUntil(() => farm.hideOutState == HideOutState.OnGoingCowIdle, 3f));
        Vector3[] points = { distractions.GetChild(0).position, distractions.GetChild(1).position };
        Assert.All(Spawner.enemies, e => Assert.True(e.state == EnemyState.Distracted && !e.navmesh.isStopped && points.Contains(e.navmesh.destination)));

        // The hideout clip's end event lets the cow out; once it has left the field they chase it.
        EngineHost.FireAnimationEvent(timer, "End");
        Assert.True(EngineHost.RunUntil(() => farm.hideOutState == HideOutState.NoHideOut, 3f));
        EngineHost.Step(0.02f);
        Assert.All(Spawner.enemies.Where(e => e.state != EnemyState.Dead), e =>
            Assert.True(e.state == EnemyState.FollowingCow && Vector3.Distance(e.navmesh.destination, BesideCow(e, 10f)) < 1f));
    }

    [Fact]
    public void IntrudersThatShotAndFellFarBehindAreBroughtBackIntoTheirSlotOnePerSpawningGap()
    {
        BuildFarm();
        Assert.True(EngineHost.RunUntil(() => Spawner.respawnEnemies.Count == 3, 6f));
        // The cow's lunge takes one off the list.
        Assert.True(EngineHost.RunUntil(() => PlayerFarmMode.instance.isHitInProgress, 2f));
        List<EnemyFarmMode> shot = new List<EnemyFarmMode>(Spawner.respawnEnemies);
        Assert.Equal(2, shot.Count);

        // The cow outruns them. Only out of sight and beyond respawnDistance (100) is one moved back
        // into its slot ahead; it must shoot again before it can be moved again.
        Assert.True(EngineHost.RunUntil(() => shot.TrueForAll(e => Away(e.transform) > 90f), 25f));
        Assert.True(EngineHost.RunUntil(() => shot.Exists(e => Away(e.transform) < 60f), 10f));
        EnemyFarmMode moved = shot.Single(e => Away(e.transform) < 60f), other = shot.Single(e => e != moved);
        Assert.InRange(Vector3.Distance(moved.transform.position, BesideCow(moved, 50f)), 0f, 1f);
        Assert.DoesNotContain(moved, Spawner.respawnEnemies);
        Assert.True(Away(other.transform) > 100f && !other.renderer.isVisible);

        // The other follows one spawning gap (2 s) later.
        Assert.False(EngineHost.RunUntil(() => Away(other.transform) < 60f, 1.8f));
        Assert.True(EngineHost.RunUntil(() => Away(other.transform) < 60f, 0.4f));
        Assert.InRange(Vector3.Distance(other.transform.position, BesideCow(other, 50f)), 0f, 1f);
    }

    [Fact]
    public void NoIntruderOrBarrelThrowerComesBeforeTheTutorialsLastStep()
    {
        BuildFarm(tutorialState: 8);
        BarrelThrowerManager throwers = Throwers(5, new Vector3(150f, 0.5f, 150f), new Vector3(-150f, 0.5f, 150f),
            new Vector3(150f, 0.5f, 250f), new Vector3(-150f, 0.5f, 250f), new Vector3(0f, 0.5f, 100f));
        EngineHost.Advance(8f);
        Assert.True(ui.tutorialObjects[8].activeSelf && farm.gameState == GameState.Running);
        Assert.True(Spawner.enemies.Count == 0 && throwers.CurrentCount == 0);

        // The last step's button ends the tutorial: intruders and throwers come, none on the anchor
        // within cameraBounds (50) of the cow (now at z 80); with no free anchor left, the ticks idle.
        TutorialManager.instance.Next();
        Assert.True(EngineHost.RunUntil(() => Spawner.enemies.Count == 8 && throwers.CurrentCount == 4, 4f));
        EngineHost.Advance(1f);
        Assert.True(throwers.CurrentCount == 4 && throwers.availablePositions.Count == 0);
    }

    [Fact]
    public void GangWaitsAtThePointNearestTheCowUntilItIsWithin50ThenRunsAtItAndAttacks()
    {
        BuildFarm(intruders: false);
        EnemyGangController gangs = Obj("Gangs").AddComponent<EnemyGangController>();
        gangs.GangPrefab = GangPrefab();
        GameObject ahead = Obj("GangPoint", null, new Vector3(0f, 0.5f, 80f)), behind = Obj("GangPoint", null, new Vector3(0f, 0.5f, -60f));
        Set(gangs, "GangLocationPoints", new[] { ahead, behind, Obj("GangPoint", null, new Vector3(0f, 0.5f, 400f)) });

        // Two seconds in, the gang stands idle at the point nearest the cow.
        Assert.True(EngineHost.RunUntil(() => gangs.currentGangState == EnemyGangController.GangState.PREPARING, 2.5f));
        EngineHost.Step(0.02f);
        EnemyGang[] members = Object.FindObjectsOfType<EnemyGang>();
        Assert.Equal(3, members.Length);
        Assert.All(members, m => Assert.True(Flat(m.transform.position, behind.transform.position) < 4f && m.thisAnimation.IsPlaying("Idle") && !m.thisAgent.enabled));

        // Every 2 s it moves to the point now nearest, and waits there while the cow is 50 or more away.
        Assert.True(EngineHost.RunUntil(() => Flat(members[0].transform.position, ahead.transform.position) < 4f, 2.5f));
        Assert.True(Away(ahead.transform) > 50f && gangs.currentGangState == EnemyGangController.GangState.PREPARING);

        // Within 50, every member runs for a spot up to 10 from the cow...
        Assert.True(EngineHost.RunUntil(() => gangs.currentGangState == EnemyGangController.GangState.ATTACKING, 2.5f));
        Assert.All(members, m => Assert.True(m.thisAnimation.IsPlaying("Run") && Flat(m.thisAgent.destination, cow.transform.position) <= 10.5f));
        Vector3[] from = members.Select(m => m.transform.position).ToArray();
        EngineHost.Advance(0.4f);
        for (int i = 0; i < 3; i++) Assert.Equal(2f, Vector3.Distance(from[i], members[i].transform.position), 1);
        // ...and within StoppingDistance (15) of the cow stops and attacks it.
        Assert.True(EngineHost.RunUntil(() => members.All(m => m.isAttacking), 3f));
        Assert.All(members, m => Assert.True(!m.thisAgent.enabled && m.thisAnimation.IsPlaying("Attack")));

        // The cow's blow throws one; dieTime later it is gone, paying a hit and a coin on the ground.
        Assert.True(EngineHost.RunUntil(() => PlayerFarmMode.instance.isHitInProgress, 2f));
        EngineHost.FireAnimationEvent(cowBody, "OnHit");
        EnemyGang struck = members.Single(m => m.trail.activeSelf);
        Assert.True(struck.GetComponentInChildren<Rigidbody>().velocity.y > 30f && struck.thisAnimation.IsPlaying("Hit"));
        EngineHost.Advance(1.55f);
        Assert.False(struck.gameObject.activeSelf);
        Assert.Equal(1, Data("EnemyHits"));
        Assert.Equal(0f, Assert.Single(Coins.Cast<Transform>()).position.y);

        // Once another point is nearest, the gang moves there whole: the struck one stands again.
        Assert.True(EngineHost.RunUntil(() => struck.gameObject.activeSelf, 30f));
        Assert.True(struck.GetComponentInChildren<Rigidbody>().isKinematic && !struck.trail.activeSelf);
    }

    [Fact]
    public void ThrowersHoldTheFiveNearestAnchorsOutsideTheCameraThrowOnASixtyDegreeArcAndMoveWhenLeftFarBehind()
    {
        BuildFarm(intruders: false);
        Vector3 near = new Vector3(20f, 0.5f, 20f), behind = new Vector3(0f, 0.5f, -60f), free = new Vector3(0f, 0.5f, 380f);
        BarrelThrowerManager manager = Throwers(1, near, behind, new Vector3(150f, 0.5f, 150f),
            new Vector3(-150f, 0.5f, 150f), new Vector3(150f, 0.5f, 250f), new Vector3(-150f, 0.5f, 250f), free);
        Func<Vector3, GameObject> anchor = at => manager.transform.Cast<Transform>().Single(t => t.position == at).gameObject;
        Func<EnemyBarrelThrower[]> throwers = () => Object.FindObjectsOfType<EnemyBarrelThrower>();

        // One spawn each half second, on the nearest free anchor beyond cameraBounds (50), up to five.
        Assert.True(EngineHost.RunUntil(() => manager.CurrentCount == 5, 3f));
        EngineHost.Advance(1f);
        Assert.Equal(5, throwers().Length);
        Assert.Equal(new[] { anchor(free) }, manager.availablePositions);
        EnemyBarrelThrower thrower = throwers().Single(t => t.currentAnchor == anchor(behind));
        Func<int> barrels = () => thrower.anim.transform.Cast<Transform>().Count(t => t.name == "Barrel(Clone)");
        // Its model's dust starts only while it is on screen (not behind the cow).
        ParticleSystem dust = thrower.anim.transform.Find("Dust").GetComponent<ParticleSystem>();
        EngineHost.FireAnimationEvent(thrower.anim.gameObject, "Play");
        Assert.False(dust.isPlaying);

        // More than 300 from the cow, it moves to the free anchor and belongs to it from then on.
        Assert.True(EngineHost.RunUntil(() => thrower.transform.position == free, 30f));
        Assert.True(thrower.currentAnchor == anchor(free) && thrower.transform.parent == anchor(free).transform);
        // The anchor left out while the cow stood by it is free again now that the cow is away.
        Assert.Equal(new[] { anchor(near), anchor(behind) }, manager.availablePositions);

        // Polled every 0.25 s: beyond maxThrowDistance (100) it only looks; within it, it readies a
        // barrel in its hand (one at a time) and plays its throw each poll, unless the game is paused.
        Assert.Equal(EnemyBarrelThrower.EnemyState.LOOKING, thrower.currentState);
        Assert.True(EngineHost.RunUntil(() => thrower.currentState == EnemyBarrelThrower.EnemyState.ATTACKING, 6f));
        Assert.InRange(Away(thrower.transform), 97.4f, 100f);
        Assert.True(thrower.anim.IsPlaying("Throw") && barrels() == 1);
        EngineHost.FireAnimationEvent(thrower.anim.gameObject, "Play");
        Assert.True(dust.isPlaying);
        ui.Pause();
        int ready = barrels();
        EngineHost.Advance(1f);
        Assert.Equal(ready, barrels());
        ui.Resume();
        EngineHost.Advance(0.5f);
        Assert.Equal(ready, barrels());

        // The clip's Throw event launches the last one 60 degrees up at the cow, fast enough to land on it.
        Vector3 target = cow.transform.position;
        float range = Away(thrower.transform);
        EngineHost.FireAnimationEvent(thrower.anim.gameObject, "Throw");
        Rigidbody barrel = Object.FindObjectsOfType<Rigidbody>().Single(b => b.name == "Barrel(Clone)" && b.transform.parent == null);
        Vector3 v = barrel.velocity;
        Assert.Equal(60f, Mathf.Atan2(v.y, new Vector2(v.x, v.z).magnitude) * Mathf.Rad2Deg, 1);
        Assert.Equal(Mathf.Sqrt(range * 9.81f / Mathf.Sin(120f * Mathf.Deg2Rad)), v.magnitude, 1);
        EngineHost.Advance(1f);
        Assert.True(EngineHost.RunUntil(() => barrel.position.y < 0.51f, 6f));
        Assert.InRange(Flat(barrel.position, target), 0f, 1f);

        // Struck by the cow on its last life, it is thrown and pays 15 coins and a hit; a new thrower
        // takes the nearest free anchor, and every anchor is recorded once, where its thrower is.
        Assert.True(EngineHost.RunUntil(() => PlayerFarmMode.instance.isHitInProgress, 12f));
        EngineHost.FireAnimationEvent(cowBody, "OnHit");
        Assert.True(thrower.currentState == EnemyBarrelThrower.EnemyState.DIE && thrower.Trail.activeSelf);
        Assert.True(EngineHost.RunUntil(() => thrower == null, 2f));
        Assert.True(Coins.childCount == 15 && Data("EnemyHits") == 1);
        Assert.True(EngineHost.RunUntil(() => throwers().Length == 5, 1f));
        GameObject[] held = throwers().Select(t => t.currentAnchor).ToArray();
        Assert.Contains(anchor(near), held);
        Assert.True(held.ToHashSet().SetEquals(manager.currentBarrelThrowerPositions));
        Assert.Empty(manager.availablePositions.Intersect(held));
    }

    [Fact]
    public void CowDungHoldsTheFirstIntruderThatStepsInForTheHoldTimeWhileAnUntouchedOneLastsItsOwnTime()
    {
        BuildFarm();
        Assert.True(EngineHost.RunUntil(() => Spawner.enemies.Count == 8, 3f));
        GameObject[] dung = { Obj("Dung", null, Spawner.enemies[1].transform.position), Obj("Dung", null, new Vector3(-100f, 0.5f, -100f)) };
        foreach (GameObject go in dung)
        {
            go.AddComponent<MeshRenderer>();
            go.AddComponent<SphereCollider>().isTrigger = true;
            go.AddComponent<Rigidbody>().isKinematic = true;
            go.AddComponent<CowDung>();
        }

        // The one an intruder steps in hides and is gone intruderHoldTime (3 s) later; the other
        // lasts cowDungTime (10 s).
        EngineHost.Advance(0.1f);
        Assert.True(!dung[0].GetComponent<MeshRenderer>().enabled && dung[1].GetComponent<MeshRenderer>().enabled);
        EngineHost.Advance(2.85f);
        Assert.True(dung[0] != null);
        EngineHost.Advance(0.1f);
        Assert.True(dung[0] == null);
        EngineHost.Advance(6.9f);
        Assert.True(dung[1] != null);
        EngineHost.Advance(0.1f);
        Assert.True(dung[1] == null);
    }
}
