// Issue 8: farm mode (J15 the run, its states and HUD; J16 the cow). The farm scene is built here as
// its author would have laid it out: the cow on a ground plane, the managers, the HUD objects.
using System;
using System.Collections.Generic;
using System.Reflection;
using DG.Tweening;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Builds the farm scene in code, then drives it only through EngineHost frame advances, touches,
/// clicks and animation events, and asserts on game state, HUD widgets and the cow's transform. The
/// scene fields below are assigned by BuildFarm, so a test that skips it (the bar, particle and
/// tutorial-flow tests) must not use them.
/// </summary>
public class FarmModeTests : World
{
    /// <summary>
    /// Layer indices. BuildFarm turns them into the masks 1 &lt;&lt; 9 = 512 and 1 &lt;&lt; 10 =
    /// 1024 for the farm manager, and Box takes a layer argument so a lower ground or a wall can be
    /// put on the matching layer.
    /// </summary>
    const int Ground = 9, Wall = 10;

    /// <summary>
    /// Assigned on each BuildFarm call, so every test sees its own scene objects.
    /// </summary>
    GameObject root, ground, cow, cowBody, gameOver, gameOverWater;
    FarmModeManager farm;
    UIManager ui;
    CollisionManagerFarm collisions;
    Text coins;
    Image health;
    /// <summary>
    /// One text per objective line; the first test shows the order: coins, head hits, broken items.
    /// </summary>
    Text[] objectiveTexts = new Text[3];

    /// <summary>
    /// With no parent the object goes under root, so this only works once BuildFarm has created
    /// root; before that root.transform throws. The position is local to the parent.
    /// </summary>
    GameObject Obj(string name, Transform parent = null, Vector3 position = default)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent ?? root.transform);
        go.transform.localPosition = position;
        return go;
    }

    /// <summary>
    /// Children are named by appending the index, so Objects("Buy", 20, …) gives Buy0 to Buy19.
    /// </summary>
    GameObject[] Objects(string name, int count, Transform parent)
    {
        GameObject[] list = new GameObject[count];
        for (int i = 0; i < count; i++) list[i] = Obj(name + i, parent);
        return list;
    }

    /// <summary>The farm scene of a returning player (tutorials seen) entering the farm for the pen.</summary>
    void BuildFarm(int pen = 0, int coinsSaved = 0)
    {
        // The prefs below are written after the reset and before any farm component is added, so
        // they are what the scene reads when it starts.
        EngineHost.Reset("Farm");
        // State 12, the farm view flag and the five seen flags describe a returning player. Tests
        // that want a tutorial step overwrite one of them after BuildFarm returns and before the
        // first Advance.
        PlayerPrefs.SetInt("TutorialState", 12);
        PlayerPrefs.SetInt("farmviewtutorial", 1);
        // The pen picks a marker and a spawn point: with pen 1 the first test expects Marker[1]
        // shown and the cow at x = 1, the x of spawn point 1.
        PlayerPrefs.SetInt("PenValue", pen);
        // The saved coins are what the HUD shows at start; the coin test expects "40", then "41"
        // after one pickup.
        PlayerPrefs.SetInt("Coin", coinsSaved);
        PlayerPrefs.SetInt("Music", 1);
        PlayerPrefs.SetInt("Sound", 1);
        foreach (string seen in new[] { "HIDEOUTTUTORIAL", "OBSTACLE", "SKATEBOARDTUTORIAL", "JETPACKTUTORIAL", "FRONTHITTUTORIAL" })
            PlayerPrefs.SetInt(seen, 1);

        // Kept from the earlier scenes.
        new GameObject("AudioController").AddComponent<AudioController>();
        // Made outside root, so it starts at once. Five heart images back five lives; two tests
        // expect 4 lives after a run ends.
        LifeManager lives = new GameObject("LifeManager").AddComponent<LifeManager>();
        LifeUIView hearts = new GameObject("HeartPanel").AddComponent<LifeUIView>();
        hearts.Hearts = new Image[5];
        for (int i = 0; i < 5; i++) hearts.Hearts[i] = new GameObject("Heart").AddComponent<Image>();
        lives.currentLifeUIPanel = hearts;

        // Root starts inactive so nothing under it gets Awake or OnEnable until every reference
        // below is in place; it is activated at the end of BuildFarm.
        root = new GameObject("Farm");
        root.SetActive(false);

        // A 10-unit-high box centred at y = -5 puts the ground's top at y = 0.
        ground = Obj("Ground", null, new Vector3(0f, -5f, 0f));
        ground.layer = Ground;
        ground.AddComponent<BoxCollider>().size = new Vector3(800f, 10f, 800f);

        // At y = 0.5 the cow stands on the ground's top; later asserts compare heights against
        // this 0.5.
        cow = Obj("Cow", null, new Vector3(0f, 0.5f, 0f));
        cow.tag = "Player";
        Rigidbody body = cow.AddComponent<Rigidbody>();
        // Physics cannot tip the cow; only code changes its heading, which the tests read through
        // Yaw.
        body.constraints = RigidbodyConstraints.FreezeRotation;
        cow.AddComponent<NavMeshObstacle>();
        collisions = cow.AddComponent<CollisionManagerFarm>();
        Transform rays = Obj("RaycastPoints", cow.transform).transform;
        Obj("Front", rays, new Vector3(0f, 0f, 1f));
        Obj("Back", rays, new Vector3(0f, 0f, -1f));
        // The model is imported at a tenth of its size and scaled back up.
        cowBody = Obj("Player", cow.transform);
        cowBody.transform.localScale = new Vector3(10f, 10f, 10f);
        cowBody.AddComponent<BoxCollider>().size = new Vector3(0.1f, 0.1f, 0.2f);
        Animation clips = cowBody.AddComponent<Animation>();
        // Hit gets a length of 0.6 and every other clip 1; the last flag is false only for Hit and
        // Die.
        foreach (string clip in new[] { "Idle", "Run", "Left", "Right", "Run Tail", "Left Tail", "Right Tail", "Hit", "Die", "Anger1" })
            EngineHost.AddAnimationClip(clips, clip, clip == "Hit" ? 0.6f : 1f, clip != "Hit" && clip != "Die");
        Wire(cowBody.AddComponent<PlayerAnimation>());
        // 4410 samples at 44100 Hz is a 0.1 s mono clip; the pause steps check isPlaying on this
        // source.
        cowBody.AddComponent<AudioSource>().clip = AudioClip.Create("Steps", 4410, 1, 44100, false);
        GameObject plane = Obj("PlayerWithJetpack", cow.transform), skate = Obj("PlayerWithSkateboard", cow.transform);
        // The chained assignment gives both bodies the same 1 × 1 × 2 size.
        plane.AddComponent<BoxCollider>().size = skate.AddComponent<BoxCollider>().size = new Vector3(1f, 1f, 2f);
        // Both stay hidden until a powerup; the jetpack test expects PlayerWithJetpack shown and
        // the cow model hidden.
        plane.SetActive(false);
        skate.SetActive(false);
        foreach (string clip in new[] { "SkateboardIdle", "SkateboardLeft", "SkateboardRight" })
            EngineHost.AddAnimationClip(skate.AddComponent<Animation>(), clip, 1f, true);
        Obj("RayStartPoint", cow.transform, new Vector3(0f, 0f, 1f));
        Obj("ShockWave", cow.transform).AddComponent<SphereCollider>().isTrigger = true;
        Obj("GPSArrow", cow.transform, new Vector3(0f, 2f, 0f)).AddComponent<MeshRenderer>();

        GameObject rig = Obj("CameraRig");
        GameObject camera = Obj("Camera", rig.transform, new Vector3(0f, 5f, -10f));
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        camera.AddComponent<CameraFollower>();

        // Each object is named by its tag, which lets the next line find PowerupPositions by name
        // and the tests find CoinsParent and IntrudersParent by tag.
        foreach (string tag in new[] { "CoinsParent", "PowerupPositions", "Windmills", "DynamicObjectsParent", "IntrudersParent" })
            Obj(tag).tag = tag;
        // A powerup spot at (80, 0.5, -80), off the cow's straight path; the medpack test adds a
        // second spot straight ahead.
        Obj("PowerupSpot", root.transform.Find("PowerupPositions"), new Vector3(80f, 0.5f, -80f));
        Transform tutorial = Obj("TutorialScreens").transform;
        tutorial.gameObject.tag = "TutorialScreens";
        // Ten hidden steps; the tutorial test reads ui.tutorialObjects[5] and [6].
        foreach (GameObject step in Objects("Tutorial", 10, tutorial)) step.SetActive(false);
        Transform zones = Obj("Zones").transform;
        Transform startZone = Obj("Zone0", zones).transform;
        // The same start zone is given to every spawn point below.
        collisions.initalZone = startZone;

        GameObject managers = Obj("Managers");
        managers.AddComponent<EnemyData>();
        // Intruders are not part of these jobs: the spawner stays off, as during the tutorial.
        managers.AddComponent<EnemyManagerFarmMode>().enabled = false;
        managers.AddComponent<GPSArrowColors>();
        Wire(managers.AddComponent<PopupManager>());

        GameObject uiObject = Obj("HUD");
        ui = uiObject.AddComponent<UIManager>();
        Wire(ui);
        // Twenty buy buttons, the same count as markers and spawn points.
        ui.BuyObjectiveButtons = Objects("Buy", 20, uiObject.transform);
        // These members must already hold objects here, since the lines below call SetActive and
        // AddComponent on them.
        coins = (Text)Field(ui, "coinsText");
        health = (Image)Field(ui, "health");
        gameOver = (GameObject)Field(ui, "gameOver");
        gameOverWater = (GameObject)Field(ui, "gameOverWater");
        // Both screens start hidden: the drowning test expects only the water one shown at the
        // end, the vehicle test only the plain one.
        gameOver.SetActive(false);
        gameOverWater.SetActive(false);
        GameObject screen = (GameObject)Field(ui, "objectivesScreen");
        screen.AddComponent<RectTransform>();
        screen.AddComponent<DOTweenAnimation>();
        object objectiveUI = Field(ui, "objectiveUI");
        GameObject[] ticks = Objects("Tick", 3, screen.transform);
        foreach (GameObject tick in ticks) tick.SetActive(false);
        // The three texts are children of the objectives screen, matching the three ticks.
        for (int i = 0; i < 3; i++) objectiveTexts[i] = Obj("Objective" + i, screen.transform).AddComponent<Text>();
        Set(objectiveUI, "tick", ticks);
        Set(objectiveUI, "objectiveText", objectiveTexts);
        ui.mlinearCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);

        GameObject farmObject = Obj("FarmModeManager");
        farm = farmObject.AddComponent<FarmModeManager>();
        Wire(farm);
        // Ground on layer 9 gives 512 and Wall on layer 10 gives 1024; the lunge theory puts its
        // wall on layer 10 and expects no lunge.
        Set(farm, "playerObstacles", (LayerMask)(1 << Ground));
        Set(farm, "frontHitStopPlayer", (LayerMask)(1 << Wall));
        Set(farm, "collisionManager", collisions);
        // Twenty markers, each with a Gate renderer child; the pen value picks which marker is
        // shown.
        farm.Marker = Objects("Marker", 20, farmObject.transform);
        foreach (GameObject marker in farm.Marker) Obj("Gate", marker.transform).AddComponent<MeshRenderer>();
        farm.playerSpawnPoints = new List<PlayerSpawnPoint>();
        // Spawn point i sits at (i, 0.5, 0), so the pen number can be read back from the cow's x.
        for (int i = 0; i < 20; i++)
            farm.playerSpawnPoints.Add(new PlayerSpawnPoint { position = new Vector3(i, 0.5f, 0f), zone = startZone });
        // cameraTarget must already exist here. Parented to the cow at (0, 5, -10); the jetpack
        // test expects exactly this local position back after landing.
        farm.cameraTarget.transform.SetParent(cow.transform);
        farm.cameraTarget.transform.localPosition = new Vector3(0f, 5f, -10f);

        // Activating root wakes every component under it in one pass, now that all fields, markers
        // and spawn points are set.
        root.SetActive(true);
    }

    /// <summary>A box collider in the farm, tagged as the game's collision code reads it.</summary>
    GameObject Box(string tag, Vector3 position, Vector3 size, bool trigger = false, int layer = 0)
    {
        // Unlike Obj, Box makes a root-level object at a world position. Name and tag are both set
        // to the tag, so the tag must exist; the plain lower ground uses "Untagged".
        GameObject go = new GameObject(tag);
        go.tag = tag;
        go.layer = layer;
        go.transform.position = position;
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.size = size;
        box.isTrigger = trigger;
        return go;
    }

    /// <summary>
    /// Euler yaw runs from 0 to 360, so a left turn reads 270 to 330 rather than a negative angle,
    /// and "straight" is checked as below 10 or above 350.
    /// </summary>
    float Yaw { get { return cow.transform.eulerAngles.y; } }

    /// <summary>
    /// Three quarters across and half up, a point in the right half; left-half touches use 0.25 of
    /// the width.
    /// </summary>
    Vector2 RightHalf { get { return new Vector2(Screen.width * 0.75f, Screen.height / 2f); } }

    [Fact]
    public void RunStartsAtThePenSpawnShowsTheHudPausesResumesAndEndsInWaterAfterTheReviveOffer()
    {
        BuildFarm(1, 40);
        // The revive panel is registered as a resource by name; its instance is then looked up as
        // "RevivePanel(Clone)".
        new GameObject("AdManager").AddComponent<AdManagerPrineRia>();
        GameObject panel = EngineHost.CreatePrefab("RevivePanel");
        panel.AddComponent<RevivePlayer>().TimerImage = EngineHost.CreatePrefab("Timer").AddComponent<Image>();
        panel.GetComponent<RevivePlayer>().TimerImage.transform.SetParent(panel.transform);
        EngineHost.RegisterResource("RevivePanel", panel);

        EngineHost.Advance(2f);
        Assert.Equal(GameState.Running, farm.gameState);
        Assert.Equal("40", coins.text);
        Assert.Equal(1f, health.fillAmount);
        // Pen 1's goals with nothing done: 300 coins, 20 head hits, 10 items.
        Assert.Equal("Collect 300 coins. 300 left.", objectiveTexts[0].text);
        Assert.Equal("Get 20 head hits. 20 left.", objectiveTexts[1].text);
        Assert.Equal("Break 10 items. 10 left.", objectiveTexts[2].text);
        Assert.True(farm.Marker[1].activeSelf && !farm.Marker[0].activeSelf);
        Assert.Equal(1f, cow.transform.position.x, 2);
        // The cow has run forward from spawn z = 0 during the first two seconds.
        Assert.InRange(cow.transform.position.z, 3f, 6f);

        // While paused the right-half touch must not turn the cow, so yaw stays 0.
        ui.Pause();
        EngineHost.TouchDown(0, RightHalf);
        EngineHost.Advance(0.5f);
        Assert.Equal(GameState.Paused, farm.gameState);
        Assert.Equal(0f, Yaw, 2);
        // A step sound event is ignored while paused and plays once resumed.
        EngineHost.FireAnimationEvent(cowBody, "PlayAudio");
        Assert.False(cowBody.GetComponent<AudioSource>().isPlaying);
        ui.Resume();
        EngineHost.FireAnimationEvent(cowBody, "PlayAudio");
        Assert.True(cowBody.GetComponent<AudioSource>().isPlaying);
        EngineHost.Advance(0.5f);
        EngineHost.TouchUp(0);
        // Half a second of running with the right half held turns the cow to between 30 and 90
        // degrees.
        Assert.InRange(Yaw, 30f, 90f);

        // The water trigger is placed 4 units along the cow's present heading and is 20 wide, so
        // the turned cow still runs into it.
        Box("Water", cow.transform.position + cow.transform.forward * 4f, new Vector3(20f, 2f, 2f), true);
        // Time.timeScale dropping to 0 within one second marks the revive offer freezing play.
        Assert.True(EngineHost.RunUntil(() => Time.timeScale == 0f, 1f));
        Assert.Equal(GameState.Over, farm.gameState);
        Assert.Equal(4, LifeManager.instance.currentPlayerLives);
        GameObject offer = GameObject.Find("RevivePanel(Clone)");
        // After 9 s the offer is still up and its timer fill is between 0.85 and 0.95.
        EngineHost.Advance(9f);
        Assert.True(offer != null);
        Assert.InRange(offer.GetComponent<RevivePlayer>().TimerImage.fillAmount, 0.85f, 0.95f);
        EngineHost.Advance(1.2f);
        // Unity's overloaded == makes a destroyed object compare equal to null, so this checks
        // that the offer was destroyed, which Assert.Null would not.
        Assert.True(offer == null);
        Assert.Equal(1f, Time.timeScale);
        Assert.True(gameOverWater.activeSelf && !gameOver.activeSelf);
    }

    [Fact]
    public void CowRunsAheadTurnsWithTheTouchedHalfAndDropsToTheGroundBelowAnEdge()
    {
        BuildFarm();
        // The ground now spans z from -420 to +20 (centre -200, depth 440), leaving an edge 20
        // units ahead of the spawn.
        ground.GetComponent<BoxCollider>().size = new Vector3(800f, 10f, 440f);
        ground.transform.position = new Vector3(0f, -5f, -200f);
        // A second ground on layer 9 whose top is at y = -20, for the cow to land on.
        Box("Untagged", new Vector3(0f, -25f, 0f), new Vector3(800f, 10f, 800f), false, Ground);
        Animation clips = cowBody.GetComponent<Animation>();

        EngineHost.Advance(2f);
        Assert.True(clips.IsPlaying("Run"));
        Vector3 from = cow.transform.position;
        EngineHost.Advance(0.5f);
        // 5 units in 0.5 s is 10 units per second, the same forward speed checked after landing.
        Assert.Equal(5f, cow.transform.position.z - from.z, 0);
        Assert.Equal(0.5f, cow.transform.position.y, 1);

        EngineHost.TouchDown(0, new Vector2(Screen.width * 0.25f, Screen.height / 2f));
        EngineHost.Advance(0.5f);
        Assert.True(clips.IsPlaying("Left"));
        // Holding the left half turns the cow left, 30 to 90 degrees below 360.
        Assert.InRange(Yaw, 270f, 330f);
        EngineHost.TouchUp(0);
        EngineHost.TouchDown(1, RightHalf);
        EngineHost.Advance(0.5f);
        EngineHost.TouchUp(1);
        // An equally long right-half touch brings the heading back near 0.
        Assert.True(Yaw < 10f || Yaw > 350f);

        // Off the edge nothing is under the cow: it drops until the lower ground is in reach, then runs on.
        Assert.True(EngineHost.RunUntil(() => cow.transform.position.y < -10f, 5f));
        // While falling the cow has no forward speed, to one decimal.
        Assert.Equal(0f, cow.GetComponent<Rigidbody>().velocity.z, 1);
        EngineHost.Advance(1f);
        // One second later it is on the lower ground, top at -20, and running again at 10 units
        // per second.
        Assert.InRange(cow.transform.position.y, -19.5f, -16.5f);
        Assert.Equal(10f, cow.GetComponent<Rigidbody>().velocity.z, 0);
    }

    [Fact]
    public void FirstFieldExplainsTheHideoutThenHidesTheCowUntilItsTimeEndsAndTheCowLeaves()
    {
        BuildFarm();
        // Re-opens the hideout tutorial after BuildFarm set it as seen.
        PlayerPrefs.SetInt("HIDEOUTTUTORIAL", 0);
        // Field0 is a 20 × 4 × 20 trigger tagged FieldExit at (6, 0.5, 14); its Field child,
        // placed at local zero because worldPositionStays is false, is a smaller 16 × 4 × 8
        // trigger at the same centre.
        GameObject field = Box("FieldExit", new Vector3(6f, 0.5f, 14f), new Vector3(20f, 4f, 20f), true);
        field.name = "Field0";
        Box("Field", Vector3.zero, new Vector3(16f, 4f, 8f), true).transform.SetParent(field.transform, false);
        GameObject timer = (GameObject)Field(ui, "hideoutUIObject");
        EngineHost.AddAnimationClip(timer.AddComponent<Animation>(), "Hideout", 1f);
        // The timer's EndHideout gets the cow's collision manager.
        Set(timer.AddComponent<EndHideout>(), "player", collisions);
        GameObject pause = (GameObject)Field(ui, "pauseButton");
        Button ok = (Button)Field(PopupManager.instance, "okButton");
        // The OK button hides the popup when clicked.
        ok.onClick.AddListener(PopupManager.instance.Hide);

        // The hideout explanation pauses the game until OK is clicked.
        Assert.True(EngineHost.RunUntil(() => farm.gameState == GameState.Paused, 3f));
        Assert.StartsWith("Congrats! You have triggered hideout", ((Text)Field(PopupManager.instance, "text")).text);
        EngineHost.Advance(0.2f);
        EngineHost.Click(ok);
        Assert.Equal(HideOutState.OnGoingCowGoingToHideOutPosition, farm.hideOutState);
        Assert.True(farm.gameState == GameState.Running && timer.activeSelf && !pause.activeSelf);
        Assert.True(EngineHost.RunUntil(() => farm.hideOutState == HideOutState.OnGoingCowIdle, 2f));
        // The cow must stay within 0.05 of this point for a second and within 2 of the field
        // centre across the ground.
        Vector3 hidden = cow.transform.position;
        EngineHost.Advance(1f);
        Assert.InRange(Vector3.Distance(hidden, cow.transform.position), 0f, 0.05f);
        Assert.InRange(Vector3.Distance(new Vector3(hidden.x, 0.5f, hidden.z), field.transform.position), 0f, 2f);
        Assert.True(cowBody.GetComponent<Animation>().IsPlaying("Idle"));
        Assert.False(((GameObject)Field(PopupManager.instance, "popup")).activeSelf);

        // The timer's End event starts the cow leaving and hides the timer.
        EngineHost.FireAnimationEvent(timer, "End");
        Assert.Equal(HideOutState.OnGoingCowMoving, farm.hideOutState);
        Assert.False(timer.activeSelf);
        Assert.True(EngineHost.RunUntil(() => farm.hideOutState == HideOutState.NoHideOut, 3f));
        Assert.True(pause.activeSelf);
        // The cow ends 10 to 20 from the centre, past the half-width of Field0's 20-unit box.
        Assert.InRange(Vector3.Distance(cow.transform.position, field.transform.position), 10f, 20f);
    }

    /// <summary>An intruder as the spawner places it: agent on the root, body, hit point, effects, and
    /// the "Enemy" trigger in which the cow strikes.</summary>
    EnemyFarmMode Intruder(Vector3 position)
    {
        // This local root shadows the field; every Obj call here passes a parent, so the intruder
        // hangs under IntrudersParent.
        GameObject root = Obj("Intruder", GameObject.FindWithTag("IntrudersParent").transform, position);
        root.AddComponent<NavMeshAgent>();
        GameObject body = Obj("Body", root.transform);
        body.AddComponent<SkinnedMeshRenderer>();
        body.AddComponent<Rigidbody>().isKinematic = true;
        foreach (string clip in new[] { "Run", "Attack", "Idle", "Hit" })
            EngineHost.AddAnimationClip(body.AddComponent<Animation>(), clip, 1f, true);
        Obj("HitPoint", root.transform);
        Obj("HitEffect", root.transform).AddComponent<ParticleSystem>();
        Obj("Trail", root.transform).SetActive(false);
        GameObject reach = Obj("Reach", root.transform);
        reach.tag = "Enemy";
        SphereCollider sphere = reach.AddComponent<SphereCollider>();
        sphere.isTrigger = true;
        // Radius 10 around (6, 0.5, 6) reaches the spawn, about 8.5 away, so the cow is in reach
        // on the first frames.
        sphere.radius = 10f;
        EnemyFarmMode enemy = new EnemyFarmMode(root.transform, new Direction(1f, 1f));
        // Added to the spawner's list directly, as the spawner itself is disabled.
        EnemyManagerFarmMode.instance.enemies.Add(enemy);
        return enemy;
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void CowLungesAtAnIntruderInReachUnlessSomethingBlocksThePath(bool wall)
    {
        BuildFarm();
        EnemyFarmMode enemy = Intruder(new Vector3(6f, 0.5f, 6f));
        // A 1 × 3 × 1 box on layer 10 halfway along the diagonal from the spawn to the intruder.
        if (wall) Box("Wall", new Vector3(3.5f, 0.5f, 3.5f), new Vector3(1f, 3f, 1f), false, Wall);

        EngineHost.Advance(0.1f);
        PlayerFarmMode player = PlayerFarmMode.instance;
        Assert.Equal(!wall, player.isHitInProgress);
        if (wall)
        {
            Assert.Equal(EnemyState.FollowingCow, enemy.state);
            return;
        }
        Assert.Equal(EnemyState.Dead, enemy.state);
        // The intruder lies at 45 degrees from the spawn, so the cow turns past 44 while lunging.
        Assert.True(EngineHost.RunUntil(() => Yaw > 44f, 2f));
        Assert.InRange(Vector3.Distance(cow.transform.position, enemy.hitPoint.position), 0.5f, 1.1f);

        EngineHost.FireAnimationEvent(cowBody, "OnHit");
        Assert.True(enemy.trail.activeSelf && enemy.hitEffect.isPlaying && !enemy.navmesh.enabled);
        Assert.True(enemy.rigidbody.velocity.y > 1000f);
        // One strike fills the anger bar to 0.1.
        Assert.Equal(0.1f, ((Image)Field(ui, "angerLevel")).fillAmount, 3);
        EngineHost.FireAnimationEvent(cowBody, "OnHitCompleted");
        EngineHost.Advance(0.1f);
        Assert.False(player.isHitInProgress);
        Assert.True(cowBody.GetComponent<Animation>().IsPlaying("Run"));
    }

    [Fact]
    public void BreakingTheLastObstacleOfThePensGoalsShowsThePenAndUnlocksIt()
    {
        BuildFarm();
        EngineHost.Advance(1f);
        // Counts set so one broken item finishes pen 0's goals: afterwards the text reads 5 items
        // with 0 left.
        Dictionary<string, int> data = PlayerData.instance.currentData;
        data["CoinObjectives"] = 100;
        data["EnemyHitsObjectives"] = 10;
        data["ObjectHitsObjectives"] = 4;
        // The barrel sits on the cow's straight path at z = 12, with its obstacle box as a child
        // at the same point.
        GameObject barrel = Obj("Barrel", null, new Vector3(0f, 0.5f, 12f));
        Box("ExplodingObstacle", barrel.transform.position, Vector3.one).transform.SetParent(barrel.transform);

        Assert.True(EngineHost.RunUntil(() => farm.gameState == GameState.Paused, 3f));
        Assert.Equal(5, data["ObjectHitsObjectives"]);
        Assert.Equal("Break 5 items. 0 left.", objectiveTexts[2].text);
        Assert.Equal(1, GameObject.FindWithTag("CoinsParent").transform.childCount);
        EngineHost.Advance(2f);
        // The camera is placed 50 up and 50 along x from pen 0's marker while the pen is shown.
        Assert.Equal(farm.Marker[0].transform.position + new Vector3(50f, 50f, 0f), CameraFollower.instance.transform.position);
        GameObject arrow = cow.transform.Find("GPSArrow").gameObject;
        Assert.True(PenUnlockingManager.instance.IsPenAvailableForUnlocking && !arrow.activeSelf);
        Assert.True(EngineHost.RunUntil(() => farm.gameState == GameState.Running, 5f));
        // One fixed step after play resumes clears the unlock offer and shows the arrow again; no
        // pen is stored as unlocked.
        EngineHost.Step(0.02f);
        Assert.False(PenUnlockingManager.instance.IsPenAvailableForUnlocking);
        Assert.True(arrow.activeSelf);
        Assert.Equal(0, PlayerPrefs.GetInt("UnlockedPen"));
    }

    [Fact]
    public void CowLungingLeftAtAnIntruderStopsTurningOnItsHeading()
    {
        BuildFarm();
        Intruder(new Vector3(-6f, 0.5f, 6f));
        // The intruder at (-6, 6) lies at 315 degrees; the cow must reach it and then hold 315 for
        // 0.2 s without overshooting.
        Assert.True(EngineHost.RunUntil(() => Yaw > 300f && Yaw < 316f, 2f));
        EngineHost.Advance(0.2f);
        Assert.Equal(315f, Yaw, 0);
    }

    [Fact]
    public void HealthBarsStayWithinTheirRange()
    {
        // A standalone bar component, tested without the farm scene.
        farmMode bars = new GameObject("Bars").AddComponent<farmMode>();
        bars.cowHealth = new GameObject("Cow").AddComponent<Image>();
        bars.scaterBar = new GameObject("Scatter").AddComponent<Slider>();
        bars.boss = new GameObject("Boss");
        // One step lets the component start before the bars are changed.
        EngineHost.Step(0.02f);
        // The counts are chosen so clamping shows: more pluses than needed leave the bar full, so
        // one minus reads 0.95; 22 minuses run past empty, so one plus reads 0.05.
        for (int i = 0; i < 3; i++) bars.LargePlus();
        bars.LargeMinus();
        Assert.Equal(0.95f, bars.cowHealth.fillAmount, 3);
        for (int i = 0; i < 22; i++) bars.LargeMinus();
        bars.LargePlus();
        Assert.Equal(0.05f, bars.cowHealth.fillAmount, 3);
    }

    [Fact]
    public void CoinsTheCowRunsOverAreCountedShownAndSavedWhenTheFarmCloses()
    {
        BuildFarm(0, 40);
        // A coin trigger 20 units straight ahead, under CoinsParent.
        GameObject coin = Box("Coin", new Vector3(0f, 0.5f, 20f), Vector3.one, true);
        coin.transform.SetParent(GameObject.FindWithTag("CoinsParent").transform);

        // The coin is destroyed once collected; == null catches the destroyed object.
        Assert.True(EngineHost.RunUntil(() => coin == null, 4f));
        Assert.Equal("41", coins.text);
        Assert.Equal(1, PlayerData.instance.currentData["CoinObjectives"]);
        // The saved coins stay at 40 during the run and become 41 only after loading another
        // scene.
        Assert.Equal(40, PlayerPrefs.GetInt("Coin"));
        UnityEngine.SceneManagement.SceneManager.LoadScene("Main");
        EngineHost.Step(0.02f);
        Assert.Equal(41, PlayerPrefs.GetInt("Coin"));
        // No golden grass was placed: turning and removing it finds none.
        PlayerData.instance.RotateGoldenGrass();
        PlayerData.instance.RemoveGoldenGrass(coin.transform);
    }

    [Fact]
    public void MedpackOfferedAheadFliesIntoTheCowAddsHealthAndTheNextPickupIsOffered()
    {
        BuildFarm();
        // Health is set to 500 so the pickup's gain is visible: 700 afterwards, a gain of 200.
        PlayerData.instance.currentData["Health"] = 500;
        // A second powerup spot straight ahead at z = 60, beside the one BuildFarm placed.
        Obj("Spot", root.transform.Find("PowerupPositions"), new Vector3(0f, 0.5f, 60f));
        GameObject kit = EngineHost.CreatePrefab("Medpack");
        kit.tag = "Medpack";
        kit.AddComponent<BoxCollider>().isTrigger = true;
        EngineHost.RegisterResource("Prefabs/Collectibles/Medpack", kit);
        // The pickup is drawn at random on the first frame; this draw gives the medpack.
        UnityEngine.Random.InitState(0);
        EngineHost.Step(0.02f);
        // The medpack appears at the ahead spot, not at (80, 0.5, -80).
        Assert.Equal(new Vector3(0f, 0.5f, 60f), GameObject.Find("Medpack(Clone)").transform.position);

        Assert.True(EngineHost.RunUntil(() => health.fillAmount > 0.6f, 8f));
        Assert.Equal(700, PlayerData.instance.currentData["Health"]);
        // After the pickup exactly one of the three powerups exists.
        Assert.Single(new[] { "Jetpack", "Skateboard", "Medpack" }, name => GameObject.Find(name + "(Clone)") != null);
    }

    [Fact]
    public void VehicleContactCostsHealthEachStepUntilTheRunIsOverAndTheGameOverScreenShows()
    {
        BuildFarm();
        // With no revive the run ends directly when health runs out.
        LifeManager.instance.canRevive = false;
        PlayerData.instance.currentData["Health"] = 25;
        // A kinematic car 8 units ahead blocks the cow's path.
        GameObject car = Box("Vehicle", new Vector3(0f, 1f, 8f), new Vector3(4f, 2f, 2f));
        car.AddComponent<Rigidbody>().isKinematic = true;

        Assert.True(EngineHost.RunUntil(() => health.fillAmount < 0.02f, 3f));
        Assert.True(EngineHost.RunUntil(() => farm.gameState == GameState.Over, 1f));
        Assert.True(cowBody.GetComponent<Animation>().IsPlaying("Die"));
        Assert.Equal(4, LifeManager.instance.currentPlayerLives);
        EngineHost.Advance(1f);
        // The game-over screen must appear between 3.2 and 3.4 seconds after the GameOver event.
        EngineHost.FireAnimationEvent(cowBody, "GameOver");
        EngineHost.Advance(3.2f);
        Assert.False(gameOver.activeSelf);
        EngineHost.Advance(0.2f);
        Assert.True(gameOver.activeSelf && !gameOverWater.activeSelf);
    }

    [Fact]
    public void TutorialStepFiveLetsTheCowRunUntilItHasTurnedBothWaysThenPausesForTheObjectives()
    {
        BuildFarm();
        // Set after BuildFarm so the farm starts at step 5.
        PlayerPrefs.SetInt("TutorialState", 5);
        EngineHost.Advance(2f);
        Assert.Equal(GameState.Paused, farm.gameState);
        // Step 5's screen shows within a second of the pause, and play is running again with the
        // spawner off.
        Assert.True(EngineHost.RunUntil(() => ui.tutorialObjects[5].activeSelf, 1f));
        Assert.Equal(GameState.Running, farm.gameState);
        Assert.True(farm.isTutorialActive && !EnemyManagerFarmMode.instance.enabled);

        EngineHost.TouchDown(0, RightHalf);
        EngineHost.Advance(0.3f);
        EngineHost.TouchUp(0);
        EngineHost.Advance(0.1f);
        Assert.True(Yaw > 10f);
        // (10, 10) is near the bottom-left corner, a left-half touch; after the right turn this
        // completes step 5.
        EngineHost.TouchDown(1, new Vector2(10f, 10f));
        EngineHost.Advance(0.1f);
        Assert.Equal(6, PlayerPrefs.GetInt("TutorialState"));
        Assert.True(ui.tutorialObjects[6].activeSelf && !ui.tutorialObjects[5].activeSelf);
        Assert.Equal(GameState.Paused, farm.gameState);
    }

    [Fact]
    public void PlaneClimbsHoversWhileItsFuelLastsAndLandsOnTheGround()
    {
        BuildFarm();
        // An untagged trigger 40 units ahead carrying particles that play as the cow passes.
        GameObject smoke = Box("Untagged", new Vector3(0f, 1f, 40f), Vector3.one, true);
        smoke.AddComponent<MeshRenderer>();
        ParticleSystem puffs = smoke.AddComponent<ParticleSystem>();
        Set(smoke.AddComponent<ParticleEffectManager>(), "particleEffect", puffs);
        EngineHost.Advance(2f);
        Assert.True(puffs.isPlaying);
        ui.Jetpack();
        Transform views = farm.cameraTarget.transform;
        Assert.Equal(PowerupState.Jetpack, PlayerFarmMode.instance.powerupState);
        Assert.True(cow.transform.Find("PlayerWithJetpack").gameObject.activeSelf && !cowBody.activeSelf);

        // The plane climbs to a height of 425 within six seconds.
        Assert.True(EngineHost.RunUntil(() => cow.transform.position.y >= 425f, 6f));
        Assert.True(views.localPosition.magnitude > 20f);
        Assert.False(((GameObject)Field(ui, "farm")).activeSelf || puffs.isPlaying);
        // Two seconds of right-half hover hold the height within 2 and turn the heading to 45–65
        // degrees.
        float start = Time.time;
        EngineHost.TouchDown(0, RightHalf);
        EngineHost.Advance(2f);
        EngineHost.TouchUp(0);
        Assert.InRange(cow.transform.position.y, 425f, 427f);
        Assert.InRange(Yaw, 45f, 65f);
        Assert.True(EngineHost.RunUntil(() => PlayerFarmMode.instance.CanEndJetPack, 9f));
        // The plane may end ten seconds after the hover began.
        Assert.Equal(10f, Time.time - start, 0);

        Assert.True(EngineHost.RunUntil(() => PlayerFarmMode.instance.powerupState == PowerupState.NoPowerup, 7f));
        // After landing the cow is back at y = 0.5 with its model shown and the camera target at
        // its first local position.
        Assert.Equal(0.5f, cow.transform.position.y, 0);
        Assert.True(cowBody.activeSelf && ((GameObject)Field(ui, "farm")).activeSelf);
        Assert.Equal(new Vector3(0f, 5f, -10f), views.localPosition);
    }

    [Fact]
    public void SkateboardDoublesTheSpeedForItsTimeThenTheCowRunsOnFoot()
    {
        BuildFarm();
        EngineHost.Advance(2f);
        ui.Skateboard();
        float start = Time.time;
        EngineHost.Advance(5f);
        // Forward speed 20, twice the 10 units per second on foot.
        Assert.Equal(20f, cow.GetComponent<Rigidbody>().velocity.z, 0);
        Assert.True(cow.transform.Find("PlayerWithSkateboard").GetComponent<Animation>().IsPlaying("SkateboardIdle"));
        Assert.Equal(0.6f, ((Image)Field(ui, "powerupUI")).fillAmount, 1);

        Assert.True(EngineHost.RunUntil(() => PlayerFarmMode.instance.powerupState == PowerupState.NoPowerup, 6f));
        // The board ends 10 s after it started, and 0.1 s later the cow runs at 10 again.
        Assert.Equal(10f, Time.time - start, 0);
        EngineHost.Advance(0.1f);
        Assert.Equal(10f, cow.GetComponent<Rigidbody>().velocity.z, 0);
        Assert.True(cowBody.activeSelf);
    }

    [Fact]
    public void AnEnemyTheCowLeftRisesAndStopsItsEffectAfterTheCowTouchesSomethingElse()
    {
        // A standalone ParticleController, tested without the farm scene.
        ParticleController touch = new GameObject("CowTouch").AddComponent<ParticleController>();
        Func<string, GameObject> touched = tag =>
        {
            GameObject go = new GameObject(tag);
            go.tag = tag;
            go.AddComponent<BoxCollider>();
            new GameObject("Effect").AddComponent<ParticleSystem>().transform.SetParent(go.transform);
            return go;
        };
        // Each touched object has a box collider and a child ParticleSystem.
        GameObject enemy = touched("Enemy"), item = touched("PowerItems");
        // Enter and exit with the enemy, then an enter with the item; only the enemy was left.
        EngineHost.Trigger(touch.gameObject, enemy.GetComponent<Collider>());
        EngineHost.Trigger(touch.gameObject, enemy.GetComponent<Collider>(), "Exit");
        EngineHost.Trigger(touch.gameObject, item.GetComponent<Collider>());
        EngineHost.Advance(5.1f);
        // 5.1 s later the enemy has risen to y = 100 and its effect has stopped, while the item
        // stays put with its effect playing.
        Assert.Equal(100f, enemy.transform.position.y);
        Assert.Equal(0f, item.transform.position.y);
        Assert.False(enemy.GetComponentInChildren<ParticleSystem>().isPlaying);
        Assert.True(item.GetComponentInChildren<ParticleSystem>().isPlaying);
    }

    [Fact]
    public void ATutorialStepShowsItsScreenAndThePreviousScreenCanBeShownAgain()
    {
        GameObject go = new GameObject("Tutorial");
        // Inactive while its fields are set, so the component sees them when it first runs.
        go.SetActive(false);
        UIFlow flow = go.AddComponent<UIFlow>();
        TutorialScreen[] screens = new TutorialScreen[2];
        for (int i = 0; i < 2; i++) screens[i] = new TutorialScreen { screen = new GameObject("Step" + i), extraObjects = new List<GameObject>() };
        screens[0].screen.SetActive(false);
        Set(flow, "allScreens", screens);
        Set(flow, "specialItemsParent", new GameObject("Special"));
        Set(flow, "coinsParent", new GameObject("Coins"));
        // Index 9 is past the two screens, so none of these special steps match either one.
        flow.checkIfCoinsRequiredIndex = flow.topHUDStartAnimationIndex = flow.topHUDEndAnimationIndex = flow.specialItemIndex = flow.coinsIndex = 9;
        go.SetActive(true);
        EngineHost.Step(0.02f);
        Assert.True(screens[0].screen.activeSelf);
        // Showing the first screen stores tutorial state 1.
        Assert.Equal(1, PlayerPrefs.GetInt("TutorialState"));

        // The flag hides the previous screen when false and shows it again when true.
        flow.SetPreviousScreen(false);
        Assert.False(screens[0].screen.activeSelf);
        flow.SetPreviousScreen(true);
        Assert.True(screens[0].screen.activeSelf);
    }
}
