// Issue 11, pen missions: J20 (flow and HUD), J21 (combat), J22 (hazards). Each test builds the
// objects of a pen mission scene as its author made them and plays it through the game's code.
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using Xunit;

/// <summary>A pen mission scene: the cow with its 35 gun models, muzzles and shots, the camera, the
/// HUD (penMode), the game, weapon and enemy managers, the boss, the gate, the intruder prefab.</summary>
class PenScene
{
    public GameObject cow, canvas, bossRoot, boss, camera, rocket;
    public GameObject[] helpers = new GameObject[4];
    public penMode pen;
    public MissionManager mission;
    public EnemyMissionManager enemies;
    public WeaponControllerMissionMode weapons;
    public Rigidbody cowBody;
    public LifeManager life;

    /// <summary>Opens the scene for the pen played, with the coins, the guns equipped (slot -> gun,
    /// -1 empty) and their ammo as the farm and the shops left them, and the game's lives.</summary>
    public static PenScene Open(string scene, int currentPen, int coins = 0, int[] equipped = null, int[] ammo = null, bool lives = true)
    {
        // Resets the host to the named scene before anything is built, so each test starts from
        // its own objects and prefs.
        EngineHost.Reset(scene);
        // Sound and music are on, so the audio paths run unless a test turns one off afterwards,
        // as the rocket test does for sound.
        foreach (string key in new[] { "Sound", "Music" }) PlayerPrefs.SetInt(key, 1);
        PlayerPrefs.SetInt("Coin", coins);
        // The pen being played; the win test expects it to move from 2 to 3.
        PenUnlockingManager.instance.currentPen = currentPen;
        WeaponsStatus status = WeaponsStatus.getInstance();
        // With no equipped array, only slot 0 holds a gun (gun 0), and -1 marks each empty slot.
        status.weaponsEquipped = equipped ?? new[] { 0, -1, -1, -1, -1 };
        // ammo[i] belongs to the gun in slot i, so the ammo array must be no longer than the
        // equipped array. With no ammo given, the slot-0 gun gets 100 rounds. For example,
        // equipped {3, 0, -1, -1, -1} with ammo {2, 100} gives gun 3 two rounds and gun 0 a
        // hundred.
        for (int i = 0; i < (ammo ?? new[] { 100 }).Length; i++) status.AmmoUpdated(status.weaponsEquipped[i], (ammo ?? new[] { 100 })[i]);
        PenScene s = new PenScene();
        // The life manager is optional, so a scene can be opened without one (lives: false); the
        // life field then stays null.
        if (lives)
        {
            // Built inactive so that the manager's Awake and OnEnable run only when it is
            // activated below, after its heart panel is wired.
            GameObject go = Inactive("LifeManager");
            s.life = go.AddComponent<LifeManager>();
            LifeUIView hearts = Make<LifeUIView>("HeartPanel");
            hearts.Hearts = new Image[5];
            // Five hearts; the loss tests expect one to go, leaving four lives.
            for (int i = 0; i < 5; i++) hearts.Hearts[i] = Make<Image>("Heart", hearts.gameObject);
            s.life.currentLifeUIPanel = hearts;
            go.SetActive(true);
        }
        // Advances 0.1 s of game time so the new objects run their first frames before the test
        // acts.
        EngineHost.Advance(0.1f);
        return s;
    }

    /// <summary>The scene's objects, as a load (or a reload) of the scene makes them.</summary>
    public PenScene()
    {
        // Registered under Prefabs/ so loads by that path find them; tests count their clones by
        // name, such as ExplosionNovaFire and RipplesPlane.
        foreach (string effect in new[] { "HitEffect", "BoomEffect", "RipplesPlane", "ExplosionNovaFire" })
            EngineHost.RegisterResource("Prefabs/" + effect, Prefab(effect, typeof(ParticleSystem)));
        // The camera starts 8 up and 10 behind the origin; the run test expects FollowCamera to
        // keep that offset exactly while the cow moves.
        camera = Make<Camera>("Main Camera").gameObject;
        camera.tag = "MainCamera";
        camera.transform.position = new Vector3(0f, 8f, -10f);
        camera.AddComponent<FollowCamera>();

        // Model is child 0 and Shadow is child 1; the water test reads the shadow by that index
        // and expects it to lose its parent when the cow drowns.
        cow = new GameObject("Cow");
        cow.tag = "Player";
        Make<Transform>("Model", cow);
        Make<Transform>("Shadow", cow);
        cowBody = cow.AddComponent<Rigidbody>();
        // No gravity and frozen rotation, so only the game's code moves and turns the cow;
        // knockbacks then show up as an upward velocity that the tests read.
        cowBody.useGravity = false;
        cowBody.constraints = RigidbodyConstraints.FreezeRotation;
        cow.AddComponent<BoxCollider>();
        // A one-second death clip; the tests expect the lose screen about a second after it
        // starts.
        EngineHost.AddAnimationClip(cow.AddComponent<Animation>(), "Cow Die", 1f);
        cow.AddComponent<AudioSource>().clip = new AudioClip();
        // The cow fires through this component: its BigBulletP is the rocket prefab, and the
        // switch test expects its spawnpoint1 to be the active gun's muzzle.
        EnemyFire cowFire = cow.AddComponent<EnemyFire>();
        cow.AddComponent<CollisionManagerMission>();
        // A helmet object always exists here; the shield test expects GameObject.Find to see it
        // only when a shield is equipped.
        new GameObject("Helmet");

        // Inactive until every array below is filled, so the controller's startup reads a complete
        // set of guns, slots and helpers.
        GameObject go = Inactive("WeaponController");
        weapons = go.AddComponent<WeaponControllerMissionMode>();
        // Index i ties model, muzzle and shot together. The flow test hits with shot 28 while gun
        // 19 is equipped, and the switch test expects gun 3 to show models 6 and 7.
        for (int i = 0; i < 35; i++)
        {
            weapons.weapon[i] = Make<Transform>("Gun" + i, cow).gameObject;
            weapons.SpawnPoint[i] = Make<Transform>("Muzzle" + i, cow).gameObject;
            weapons.ParticleEffect[i] = Make<ParticleSystem>("Shot" + i, cow);
            // The tag and CollisionManagerMission let a shot's particle collisions be handled as
            // player bullets.
            weapons.ParticleEffect[i].tag = "BulletPlayer";
            weapons.ParticleEffect[i].gameObject.AddComponent<CollisionManagerMission>();
        }
        // Five equip slots, matching the length of weaponsEquipped.
        for (int i = 0; i < 5; i++)
        {
            weapons.WeaponButton[i] = Make<Image>("Slot" + i).gameObject.AddComponent<Button>();
            weapons.AmmoText[i] = Make<Text>("Ammo" + i);
        }
        weapons.WeaponButtonNew = Make<Image>("Weapon", new GameObject("WeaponGroup"));
        weapons.WeaponAmmoText = Make<Text>("WeaponAmmo");
        for (int i = 0; i < 4; i++)
        {
            // Each helper is stored both here and in Humanroid, inactive and with its NavMeshAgent
            // off. A bought helper is expected to come on with its agent enabled as the enemy
            // manager's navmesh_H.
            helpers[i] = weapons.Humanroid[i] = Inactive("Helper" + i);
            helpers[i].tag = "Humanroid";
            helpers[i].AddComponent<NavMeshAgent>().enabled = false;
            helpers[i].AddComponent<EnemyFire>();
        }
        // The prefab is kept both on the cow's EnemyFire and in the rocket field. The rocket test
        // expects each shot to spawn a Rocket(Clone) moving at 20 along the cow's forward axis.
        rocket = cowFire.BigBulletP = Prefab("Rocket", typeof(Rigidbody), typeof(SphereCollider), typeof(BulletBazooka));
        rocket.tag = "BulletPlayer";
        rocket.GetComponent<Rigidbody>().useGravity = false;
        // It is a trigger, so its hits arrive through Trigger calls rather than through
        // collisions.
        rocket.GetComponent<SphereCollider>().isTrigger = true;
        go.SetActive(true);

        // An Intruders call reads GetChild(0) of each listed enemy, so Body must stay this root's
        // first child; Body carries the collider, EnemyFire and clips.
        GameObject intruder = EngineHost.CreatePrefab("Intruder");
        Animation anim = Enemy(Make<Transform>("Body", intruder).gameObject, "Enemy");
        // Run, Attack and bathit clips sit beside Die; the bat test expects bathit to play on a
        // turning hit.
        foreach (string clip in new[] { "Run", "Attack", "bathit" }) EngineHost.AddAnimationClip(anim, clip, 1f);
        EngineHost.RegisterResource("Prefabs/Enemies/Intruder", intruder);
        bossRoot = new GameObject("BossRoot");
        boss = Make<Transform>("Boss", bossRoot).gameObject;
        Enemy(boss, "Boss");
        // The boss stays inactive at z 40 until the last intruder dies; the flow test expects it
        // active about a second later.
        bossRoot.transform.position = new Vector3(0f, 0f, 40f);
        bossRoot.SetActive(false);

        go = Inactive("EnemyManager");
        enemies = go.AddComponent<EnemyMissionManager>();
        // Two gates, 40 apart on x, both at z 30.
        enemies.spawnPoints = new[] { Make<Transform>("Gate1", go), Make<Transform>("Gate2", go) };
        enemies.spawnPoints[0].position = new Vector3(-20f, 0f, 30f);
        enemies.spawnPoints[1].position = new Vector3(20f, 0f, 30f);
        enemies.boss = bossRoot;
        go.SetActive(true);
        mission = Make<MissionManager>("GameManager");

        Make<Transform>("PenDoorView").position = new Vector3(0f, 3f, 20f);
        Make<DOTweenAnimation>("CageGate").tag = "CageGate";
        // The canvas is inactive so that penMode's startup sees every HUD field set below.
        canvas = Inactive("Canvas");
        canvas.AddComponent<Canvas>();
        pen = canvas.AddComponent<penMode>();
        pen.BgSound = Make<AudioSource>("BgSound").gameObject;
        pen.leftTop = Make<Image>("BossBar");
        pen.rightTop = Make<Image>("CowBar");
        pen.boss = new GameObject("BossIcon");
        pen.player = new GameObject("CowIcon");
        pen.leftEnemy = Make<Text>("LeftEnemy");
        pen.ScoreTxt = Make<Text>("Score");
        pen.penText = Make<Text>("PenName");
        pen.Coins = Make<Text>("Coins");
        pen.Items = Make<Text>("Items");
        pen.CoinStat = Make<Text>("CoinStat");
        pen.WarningPopUp = Inactive("Warning");
        pen.WarningPopUPText = Make<Text>("WarningText");
        pen.cageOpen = Make<Image>("CageOpen");
        // ShootButton is made before PauseMenu under the canvas; the pause test expects the pause
        // menu to sit right after it in sibling order.
        Make<RectTransform>("ShootButton", canvas);
        pen.pauseMenu = Make<RectTransform>("PauseMenu", canvas).gameObject;
        pen.PopUI = Make<Canvas>("PopUI").gameObject;
        // The pop-up canvas starts disabled; the helper test expects the start of a helper pen to
        // enable it and stop time.
        pen.PopUI.GetComponent<Canvas>().enabled = false;
        Make<Camera>("PopCamera", pen.PopUI);
        pen.ControllerUI = Make<Canvas>("ControllerUI").gameObject;
        pen.GameOverPanel = Make<Transform>("GameOver", canvas).gameObject;
        pen.GameOverPanel.SetActive(false);
        pen.HumanroidPanel = new GameObject("HumanroidPanel");
        // Win's label sits on child 5 and Lose's on child 3.
        pen.WinImage = EndScreen("Win", 5);
        pen.LoseImage = EndScreen("Lose", 3);
        for (int i = 0; i < 4; i++)
        {
            pen.Friend[i] = Inactive("Friend" + i);
            pen.FriendImg[i] = Make<Image>("FriendBar" + i);
            pen.HCButton[i] = Make<Button>("Buy" + i);
        }
        // Overlay is a 0.5 s fade that plays only when the game calls it, since autoPlay is off.
        pen.Overlay = Make<CanvasGroup>("Overlay").gameObject.AddComponent<DOTweenAnimation>();
        pen.Overlay.animationType = DOTweenAnimation.AnimationType.Fade;
        pen.Overlay.duration = 0.5f;
        pen.Overlay.autoPlay = false;
        canvas.SetActive(true);
    }

    public static T Make<T>(string name, GameObject parent = null) where T : Component
    {
        // Finds the component if the new object already has it, as with the Transform every object
        // has, and adds it otherwise. Passing false to SetParent keeps the child's local values.
        GameObject go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent.transform, false);
        return go.GetComponent<T>() ?? go.AddComponent<T>();
    }

    public static GameObject Inactive(string name, string tag = "Untagged")
    {
        // The tag is set while the object is still active, then it is switched off, so the caller
        // can add components that start only when the object is activated.
        GameObject go = new GameObject(name);
        go.tag = tag;
        go.SetActive(false);
        return go;
    }

    static GameObject Prefab(string name, params System.Type[] components)
    {
        GameObject go = EngineHost.CreatePrefab(name);
        // Adds the components in the order given.
        foreach (System.Type t in components) go.AddComponent(t);
        return go;
    }

    static Animation Enemy(GameObject body, string tag)
    {
        // Gives a body what being hit, pathing, shooting and dying need. Every enemy gets a
        // one-second Die clip, which Kill expects to be playing after five hits.
        body.tag = tag;
        body.AddComponent<BoxCollider>();
        body.AddComponent<Rigidbody>().useGravity = false;
        body.AddComponent<NavMeshAgent>();
        body.AddComponent<EnemyFire>();
        Animation anim = body.AddComponent<Animation>();
        EngineHost.AddAnimationClip(anim, "Die", 1f);
        return anim;
    }

    /// <summary>An inactive win or lose screen whose button (child index) holds a label.</summary>
    static GameObject EndScreen(string name, int button)
    {
        GameObject go = Inactive(name);
        // Makes button + 1 children so that GetChild(button) exists; EndScreen("Lose", 3) makes
        // Lose0 to Lose3 and puts the label under Lose3.
        for (int i = 0; i <= button; i++) Make<Transform>(name + i, go);
        Make<Text>("Label", go.transform.GetChild(button).gameObject);
        return go;
    }

    /// <summary>The intruders in the manager's list: their bodies, which carry EnemyFire.</summary>
    public List<GameObject> Intruders()
    {
        // A new list on each call, so the count reflects the manager's list at that moment;
        // intruders the manager removes drop out.
        List<GameObject> found = new List<GameObject>();
        foreach (EnemyMission e in enemies.enemies)
            if (e.transform != bossRoot.transform) found.Add(e.transform.GetChild(0).gameObject);
        return found;
    }

    public GameObject FirstIntruder()
    {
        // Waits up to 2.5 s of game time for the first spawn, and fails the test if none comes.
        Assert.True(EngineHost.RunUntil(() => Intruders().Count > 0, 2.5f));
        return Intruders()[0];
    }

    public void Shoot(float seconds)
    {
        // Holds the fire control for the given time and then releases it; the shots fired and the
        // ammo spent depend on that window.
        mission.ShootOn();
        EngineHost.Advance(seconds);
        mission.ShootOff();
    }

    /// <summary>Five hits of the muzzle's particles kill; the Die clip's event reports the death.</summary>
    public void Kill(GameObject body, ParticleSystem shot)
    {
        // Each of the five hits must be delivered, and after the fifth the Die clip must be
        // playing. The Enemy_Die event then reports the death, which the flow test reads in the
        // left-enemy text.
        for (int i = 0; i < 5; i++) Assert.True(EngineHost.ParticleHit(shot, body));
        Assert.True(body.GetComponent<Animation>().IsPlaying("Die"));
        EngineHost.FireAnimationEvent(body, "Enemy_Die");
    }

    public static List<GameObject> Clones(params string[] names)
    {
        List<GameObject> found = new List<GameObject>();
        // Matches the "(Clone)" suffix that Instantiate gives. FindObjectsOfType returns only
        // active objects, so a deactivated clone or template is not counted.
        foreach (GameObject go in Object.FindObjectsOfType<GameObject>())
            if (System.Array.Exists(names, n => go.name == n + "(Clone)")) found.Add(go);
        return found;
    }

    public static GameObject Tagged(string name, string tag)
    {
        // An active object with the tag, for hazards the cow runs into: Element stones, the Water
        // lake, and the BulletEnemy particle source.
        GameObject go = Inactive(name, tag);
        go.SetActive(true);
        return go;
    }
}

public class J20PenMissionFlowTests : World
{
    [Fact]
    public void MissionRunsFromTheCounterToTheWin()
    {
        // The Pen_Mission3 scene played as pen 2, with 100 coins and gun 19 in slot 0 (100 rounds
        // by default). Both health bars start full, and seven intruders are expected.
        PenScene s = PenScene.Open("Pen_Mission3", 2, 100, new[] { 19, -1, -1, -1, -1 });
        Assert.Equal(new[] { 100f, 100f }, new[] { s.pen.cur_healthB, s.pen.cur_healthC });
        Assert.Equal(7, s.pen.totalEnemy);
        Assert.Equal("0s", s.pen.ScoreTxt.text);
        // The clock reads 0s until OnScore starts it.
        s.pen.OnScore();
        s.Shoot(0.1f);
        // About 14.2 s pass after OnScore (0.1 s of shooting plus 14.1 s), and the clock shows
        // whole seconds: 14s.
        EngineHost.Advance(14.1f, 0.1f);
        Assert.Equal("14s", s.pen.ScoreTxt.text);
        ParticleSystem shot = s.weapons.ParticleEffect[28];
        List<GameObject> intruders = s.Intruders();
        Assert.Equal(7, intruders.Count);
        // The first kill drops the left count from 7 to 6.
        s.Kill(intruders[0], shot);
        Assert.Equal("6", s.pen.leftEnemy.text);
        foreach (GameObject body in intruders.GetRange(1, 6)) s.Kill(body, shot);
        Assert.Equal("0", s.pen.leftEnemy.text);
        // The boss stays inactive right after the last kill and appears within 1.1 s.
        Assert.False(s.bossRoot.activeSelf);
        EngineHost.Advance(1.1f);
        Assert.True(s.bossRoot.activeSelf);

        // One hit takes 8/49 of the boss's 100, leaving about 83.67, and the boss bar fills to the
        // same fraction.
        EngineHost.ParticleHit(shot, s.boss);
        Assert.Equal(100f - 100f / 49 * 8, s.pen.cur_healthB, 3);
        Assert.Equal(s.pen.cur_healthB / 100f, s.pen.leftTop.fillAmount, 3);
        // Six hits make 48/49 of 100, about 97.96, so about 2.04 remains and BossDie stays false.
        // The seventh hit takes health past zero, sets BossDie and plays Die.
        for (int i = 0; i < 5; i++) EngineHost.ParticleHit(shot, s.boss);
        Assert.False(s.boss.GetComponent<EnemyFire>().BossDie);
        EngineHost.ParticleHit(shot, s.boss);
        Assert.True(s.boss.GetComponent<EnemyFire>().BossDie && s.boss.GetComponent<Animation>().IsPlaying("Die"));
        // One more hit lands after the death; the win screen is then expected within 6 s.
        EngineHost.ParticleHit(shot, s.boss);
        Assert.True(EngineHost.RunUntil(() => s.pen.WinImage.activeSelf, 6f));
        // The win pays 1500 coins: the HUD shows 1500 and the saved total goes from 100 to 1600.
        // Pen level and current pen both move to 3, a best score for pen 3 is saved, and Items
        // repeats the score text.
        Assert.Equal("1500", s.pen.Coins.text);
        Assert.Equal(1600, PlayerPrefs.GetInt("Coin"));
        Assert.Equal(new[] { 3, 3 }, new[] { PenUnlockingManager.instance.penLevel, PenUnlockingManager.instance.currentPen });
        Assert.True(PlayerPrefs.HasKey("BestScore3"));
        Assert.Equal(s.pen.ScoreTxt.text, s.pen.Items.text);
    }

    [Fact]
    public void ReplayedPenWinsNoCoins()
    {
        PenScene s = PenScene.Open("Pen_Mission3", 2, 100);
        // With penLevel already at 5, the win pays nothing, and the saved coins and the level stay
        // as they were.
        PenUnlockingManager.instance.penLevel = 5;
        s.pen.GameOverUI_Win();
        Assert.Equal("0", s.pen.Coins.text);
        Assert.Equal(100, PlayerPrefs.GetInt("Coin"));
        Assert.Equal(5, PenUnlockingManager.instance.penLevel);
    }

    [Fact]
    public void HelperIsBoughtOnlyForItsPrice()
    {
        // The Pen_Mission5 scene played as pen 4 with 6000 coins; while the helper pop-up is
        // shown, time stands still.
        PenScene s = PenScene.Open("Pen_Mission5", 4, 6000, lives: false);
        Assert.Equal(0f, Time.timeScale);
        Assert.True(s.pen.PopUI.GetComponent<Canvas>().enabled);

        // Choosing helper 2 with 6000 coins only shows the warning, leaves the coins as they are,
        // and the warning is gone within 2.1 s.
        s.pen.SelectHumanroid(2);
        Assert.True(s.pen.WarningPopUp.activeSelf);
        Assert.Equal(6000, PlayerPrefs.GetInt("Coin"));
        EngineHost.Advance(2.1f);
        Assert.False(s.pen.WarningPopUp.activeSelf);

        // Helper 1 costs 5000: the coins go from 6000 to 1000, both in prefs and in PlayerData.
        s.pen.SelectHumanroid(1);
        Assert.Equal(1000, PlayerPrefs.GetInt("Coin"));
        Assert.Equal(1000, PlayerData.instance.currentData["Coin"]);
        // The purchase reloads the scene, so after one step the old cow is destroyed and a new
        // PenScene builds the reloaded objects.
        EngineHost.Step(0.02f);
        Assert.True(s.cow == null);
        s = new PenScene();
        EngineHost.Advance(0.1f);
        // After the reload, time runs, the pop-up is off, Friend 0 and helper 0 are on, and
        // navmesh_H is helper 0's agent, enabled.
        Assert.Equal(1f, Time.timeScale);
        Assert.False(s.pen.PopUI.GetComponent<Canvas>().enabled);
        Assert.True(s.pen.Friend[0].activeSelf);
        Assert.True(s.helpers[0].activeSelf);
        Assert.Same(s.helpers[0].GetComponent<NavMeshAgent>(), s.enemies.navmesh_H);
        Assert.True(s.enemies.navmesh_H.enabled);
    }

    [Fact]
    public void EscapePausesAndResumes()
    {
        PenScene s = PenScene.Open("Pen_Mission3", 2);
        s.pen.OnScore();
        // About 1 s into the clock, holding Escape for one step pauses the game, sets timeScale to
        // 0 and shows the menu.
        EngineHost.Advance(1.02f);
        EngineHost.PressKey(KeyCode.Escape);
        EngineHost.Step(0.02f);
        EngineHost.ReleaseKey(KeyCode.Escape);
        Assert.True(s.pen.PauseStat && s.pen.pauseMenu.activeSelf);
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(s.pen.pauseMenu.transform.GetSiblingIndex() - 1, s.canvas.transform.Find("ShootButton").GetSiblingIndex());
        // Three seconds while paused don't move the clock; it still reads 1s.
        EngineHost.Advance(3f);
        Assert.Equal("1s", s.pen.ScoreTxt.text);

        // A second press resumes the game, and one more second brings the clock to 2s.
        EngineHost.PressKey(KeyCode.Escape);
        EngineHost.Step(0.02f);
        Assert.False(s.pen.PauseStat || s.pen.pauseMenu.activeSelf);
        EngineHost.Advance(1f);
        Assert.Equal("2s", s.pen.ScoreTxt.text);
    }

    [Fact]
    public void LossCostsOneLife()
    {
        PenScene s = PenScene.Open("Pen_Mission3", 2);
        s.pen.OnScore();
        EngineHost.Advance(1.02f);
        // CowDie plays the one-second death clip. After it, the lose image and game-over panel
        // show, Items holds the 1s score, and one of five lives is gone.
        PlayerMissionMode.instance.CowDie();
        Assert.True(s.cow.GetComponent<Animation>().IsPlaying("Cow Die"));
        EngineHost.Advance(1.02f);
        Assert.True(s.pen.LoseImage.activeSelf && s.pen.GameOverPanel.activeSelf);
        Assert.Equal("1s", s.pen.Items.text);
        Assert.Equal(4, s.life.currentPlayerLives);

        // Leaving through the lose button takes no second life and leaves the score at 1s.
        s.pen.GameOverUI_Lose();
        EngineHost.Advance(1.02f);
        Assert.Equal(4, s.life.currentPlayerLives);
        Assert.Equal("1s", s.pen.ScoreTxt.text);
    }

    [Fact]
    public void CowRunsAndTurnsWithTheCameraBehind()
    {
        PenScene s = PenScene.Open("Pen_Mission3", 2);
        // The offset is recorded so the test can check the camera keeps it exactly.
        Vector3 offset = s.camera.transform.position - s.cow.transform.position;
        EngineHost.SetAxis("Horizontal", 1f);
        EngineHost.Advance(0.5f);
        // Full axis input gives a speed of 10 on x, so 0.5 s moves the cow about 5, with the range
        // allowing for the first step; the cow turns to face +x.
        Assert.Equal(10f, s.cowBody.velocity.x, 3);
        Assert.InRange(s.cow.transform.position.x, 4.5f, 5.1f);
        Assert.Equal(1f, s.cow.transform.forward.x, 3);
        Assert.Equal(offset, s.camera.transform.position - s.cow.transform.position);
        // Releasing the axis stops the cow within 0.1 s.
        EngineHost.SetAxis("Horizontal", 0f);
        EngineHost.Advance(0.1f);
        Assert.Equal(Vector3.zero, s.cowBody.velocity);

        float yaw = s.cow.transform.eulerAngles.y;
        // The cow turns at 60 degrees a second: 0.2 s to the right adds 12, 0.1 s to the left
        // takes 6 back, and after StopRotation the yaw holds at +6.
        s.pen.RightRotation();
        EngineHost.Advance(0.2f);
        Assert.Equal(yaw + 12f, s.cow.transform.eulerAngles.y, 2);
        s.pen.LeftRotation();
        EngineHost.Advance(0.1f);
        s.pen.StopRotation();
        EngineHost.Advance(0.1f);
        Assert.Equal(yaw + 6f, s.cow.transform.eulerAngles.y, 2);
    }
}

public class J21PenCombatTests : World
{
    [Fact]
    public void GunShotsSpendAmmoAndKillAnIntruder()
    {
        PenScene s = PenScene.Open("Pen_Mission3", 2);
        GameObject body = s.FirstIntruder();
        ParticleSystem shot = s.weapons.ParticleEffect[0];
        // Before any shooting starts, ParticleHit is expected to report false.
        Assert.False(EngineHost.ParticleHit(shot, body));

        // 0.9 s of firing costs five rounds, from 100 to 95, and the HUD shows the new count.
        s.Shoot(0.9f);
        Assert.Equal(95, s.weapons.ammoleft);
        Assert.Equal("95", s.weapons.WeaponAmmoText.text);
        // Four hits leave the intruder in the list; the fifth removes it and starts Die.
        for (int i = 0; i < 4; i++) EngineHost.ParticleHit(shot, body);
        Assert.Single(s.Intruders());
        EngineHost.ParticleHit(shot, body);
        Assert.Empty(s.Intruders());
        Assert.True(body.GetComponent<Animation>().IsPlaying("Die"));
        // A sixth hit lands on the dying body before Enemy_Die, and both counts are still expected
        // at 6. The body is deactivated within 2.6 s.
        EngineHost.ParticleHit(shot, body);
        EngineHost.FireAnimationEvent(body, "Enemy_Die");
        Assert.Equal("6", s.pen.leftEnemy.text);
        Assert.Equal(6, s.enemies.KillEnemies);
        EngineHost.Advance(2.6f);
        Assert.False(body.activeSelf);
    }

    [Fact]
    public void EachGunKeepsItsAmmoAcrossSwitches()
    {
        // Slot 0 holds gun 3 with 2 rounds and slot 1 holds gun 0 with 100. Gun 3 starts active
        // with damage 2, shows models 6 and 7, and the cow fires from muzzle 6.
        PenScene s = PenScene.Open("Pen_Mission3", 2, 0, new[] { 3, 0, -1, -1, -1 }, new[] { 2, 100 });
        Assert.Equal(new[] { 3, 2, 2 }, new[] { s.weapons.ActiveWeapon, s.weapons.ammoleft, s.weapons.Damage });
        Assert.True(s.weapons.weapon[6].activeSelf && s.weapons.weapon[7].activeSelf && !s.weapons.weapon[0].activeSelf);
        Assert.Same(s.weapons.SpawnPoint[6].transform, s.cow.GetComponent<EnemyFire>().spawnpoint1);
        Assert.Equal(100, WeaponsStatus.Instance.GetAmmo(0));

        // 0.3 s of firing empties gun 3 (stored ammo 0), and the controller switches to gun 0 with
        // 100 rounds, damage 1 and ControlON off.
        s.Shoot(0.3f);
        Assert.Equal(0, WeaponsStatus.Instance.GetAmmo(3));
        Assert.Equal(new[] { 0, 100, 1 }, new[] { s.weapons.ActiveWeapon, s.weapons.ammoleft, s.weapons.Damage });
        Assert.False(s.weapons.ControlON);
        // Firing for 0.4 s right after the switch spends nothing. After 0.2 s more, 0.1 s of
        // firing spends one round, from 100 to 99.
        s.Shoot(0.4f);
        Assert.Equal(100, s.weapons.ammoleft);
        EngineHost.Advance(0.2f);
        s.Shoot(0.1f);
        Assert.Equal(99, s.weapons.ammoleft);

        // The weapon button brings back gun 3, still empty, while gun 0's 99 rounds stay stored.
        s.weapons.OnWeaponButtonpressed();
        Assert.Equal(new[] { 3, 0 }, new[] { s.weapons.ActiveWeapon, s.weapons.ammoleft });
        Assert.Equal(99, WeaponsStatus.Instance.GetAmmo(0));
    }

    [Fact]
    public void NoShotFiresOnceEveryGunIsEmpty()
    {
        // With both guns empty, a full second of firing sets isAmmoFinished, the cow's Fire system
        // delivers no hit, and the intruder stays.
        PenScene s = PenScene.Open("Pen_Mission3", 2, 0, new[] { 3, 10, -1, -1, -1 }, new[] { 0, 0 });
        GameObject body = s.FirstIntruder();
        s.Shoot(1f);
        Assert.True(PlayerMissionMode.instance.isAmmoFinished);
        Assert.False(EngineHost.ParticleHit(s.cow.GetComponent<EnemyFire>().Fire, body));
        Assert.Single(s.Intruders());
    }

    [Fact]
    public void RocketsFromWeapon21UpKillAtTenDamage()
    {
        // Gun 23 with two rounds, and sound off.
        PenScene s = PenScene.Open("Pen_Mission3", 2, 0, new[] { 23, -1, -1, -1, -1 }, new[] { 2 });
        PlayerPrefs.SetInt("Sound", 0);
        GameObject body = s.FirstIntruder();
        s.Shoot(0.05f);
        GameObject rocket = Assert.Single(PenScene.Clones("Rocket"));
        Assert.Equal(s.cow.transform.forward * 20f, rocket.GetComponent<Rigidbody>().velocity);
        Assert.Equal(1, s.weapons.ammoleft);
        // The rocket hitting the intruder hides the rocket, makes one explosion and sets the hit
        // count to 10, which kills the intruder at once.
        EngineHost.Trigger(rocket, body.GetComponent<Collider>());
        Assert.False(rocket.activeSelf);
        Assert.Single(PenScene.Clones("ExplosionNovaFire"));
        Assert.Equal(10, body.GetComponent<EnemyFire>().Bullet_Hit_Count);
        Assert.Empty(s.Intruders());

        // The second rocket is fired 0.5 s later at nothing. Within 0.55 s it is gone, no second
        // explosion is made, and the ammo is at 0.
        EngineHost.Advance(0.5f);
        s.Shoot(0.05f);
        Assert.Equal(0, s.weapons.ammoleft);
        EngineHost.Advance(0.55f);
        Assert.Empty(PenScene.Clones("Rocket"));
        Assert.Single(PenScene.Clones("ExplosionNovaFire"));
    }

    [Theory]
    [InlineData(false, 98f)]
    [InlineData(true, 99f)]
    public void ElementsHurtAndKnockTheCowBack(bool shield, float health)
    {
        if (shield)
        {
            // Shield status is reset and shield 0 equipped before the scene opens, so the helmet
            // is expected to show.
            ShieldStatus.Instance.shieldStatus = new ShieldStatus();
            ShieldStatus.Instance.OnShieldEquipped(0);
        }
        PenScene s = PenScene.Open("Pen_Mission3", 2);
        Assert.Equal(shield, GameObject.Find("Helmet") != null);
        GameObject stone = PenScene.Tagged("Stone", "Element");
        // A stone tagged Element costs 2 health without the shield and 1 with it (100 to 98 or
        // 99); the cow bar follows, and the cow is knocked up at 250.
        EngineHost.Collide(s.cow, stone);
        Assert.Equal(health, s.pen.cur_healthC);
        Assert.Equal(health / 100f, s.pen.rightTop.fillAmount, 3);
        Assert.Equal(250f, s.cowBody.velocity.y, 3);
        // While Cow Die is playing, a further stone hit costs nothing.
        s.cow.GetComponent<Animation>().Play("Cow Die");
        EngineHost.Collide(s.cow, stone);
        Assert.Equal(health, s.pen.cur_healthC);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void HealthAtZeroOffersOneRevive(bool watchAd)
    {
        PenScene s = PenScene.Open("Pen_Mission3", 2);
        // The ads manager and the RevivePanel resource exist before health runs out, and one step
        // lets them start.
        new GameObject("Ads").AddComponent<AdManagerPrineRia>();
        GameObject panel = EngineHost.CreatePrefab("RevivePanel");
        panel.AddComponent<RevivePlayer>().TimerImage = PenScene.Make<Image>("Timer", panel);
        EngineHost.RegisterResource("RevivePanel", panel);
        EngineHost.Step(0.02f);
        GameObject stone = PenScene.Tagged("Stone", "Element");

        // From 1 health, a stone hit (2) reaches zero. The revive panel is expected under the
        // canvas, with time stopped and the cow not yet dead.
        s.pen.cur_healthC = 1f;
        EngineHost.Collide(s.cow, stone);
        RevivePlayer revive = Object.FindObjectOfType<RevivePlayer>();
        Assert.Same(s.canvas.transform, revive.transform.parent);
        Assert.Equal(0f, Time.timeScale);
        Assert.False(PlayerMissionMode.instance.die);
        EngineHost.Step(0.02f);
        if (!watchAd)
        {
            // Declining ends the mission through the pen scene's own lose path.
            revive.DiscardRevive();
            Assert.True(PlayerMissionMode.instance.die);
            EngineHost.Advance(1.05f);
            Assert.True(s.pen.LoseImage.activeSelf);
            return;
        }
        // Watching the ad restores 50 health. A second drop to zero shows no panel and ends the
        // mission with the lose screen.
        revive.OnWatchAdsPressed();
        EngineHost.Step(0.02f);
        Assert.Equal(50f, s.pen.cur_healthC);

        s.pen.cur_healthC = 2f;
        EngineHost.Collide(s.cow, stone);
        Assert.Null(Object.FindObjectOfType<RevivePlayer>());
        Assert.True(PlayerMissionMode.instance.die);
        EngineHost.Advance(1.05f);
        Assert.True(s.pen.LoseImage.activeSelf);
    }

    [Fact]
    public void EnemyShotsRocketsAndBossShotsHurtTheCow()
    {
        PenScene s = PenScene.Open("Pen_Mission3", 2);
        // A BulletEnemy particle source with CollisionManagerMission, playing.
        ParticleSystem shots = PenScene.Tagged("EnemyShots", "BulletEnemy").AddComponent<ParticleSystem>();
        shots.gameObject.AddComponent<CollisionManagerMission>();
        shots.Play();
        // A hit on a wall costs the cow nothing.
        EngineHost.ParticleHit(shots, new GameObject("Wall"));
        Assert.Equal(100f, s.pen.cur_healthC);
        // The first hit costs 2, the second at the same moment costs nothing, and one 0.52 s later
        // costs 2 more: 100, 98, 98, 96.
        EngineHost.ParticleHit(shots, s.cow);
        EngineHost.ParticleHit(shots, s.cow);
        Assert.Equal(98f, s.pen.cur_healthC);
        EngineHost.Advance(0.52f);
        EngineHost.ParticleHit(shots, s.cow);
        Assert.Equal(96f, s.pen.cur_healthC);

        // A clone of the rocket retagged BulletEnemy hits the cow. It costs 2 health, knocks the
        // cow up at 500 and makes one explosion, and the rocket is destroyed by the next step.
        GameObject rocket = Object.Instantiate(s.rocket, new Vector3(0f, 0f, 3f), Quaternion.identity);
        rocket.tag = "BulletEnemy";
        EngineHost.Trigger(rocket, s.cow.GetComponent<Collider>());
        Assert.Equal(94f, s.pen.cur_healthC);
        Assert.Equal(500f, s.cowBody.velocity.y, 3);
        Assert.Single(PenScene.Clones("ExplosionNovaFire"));
        EngineHost.Step(0.02f);
        Assert.True(rocket == null);

        // Velocity is zeroed so the final check can see that the boss shot causes no knockback.
        s.cowBody.velocity = Vector3.zero;
        GameObject bullet = EngineHost.CreatePrefab("BossShot");
        bullet.tag = "BulletEnemy";
        bullet.AddComponent<Rigidbody>().useGravity = false;
        bullet.AddComponent<SphereCollider>().isTrigger = true;
        bullet.AddComponent<BulletFinalBoss>();
        EnemyFire bossFire = s.boss.GetComponent<EnemyFire>();
        bossFire.BigBullet = bullet;
        bossFire.spawnpoint1 = PenScene.Make<Transform>("Mouth", s.boss);
        // The mouth sits one unit up and two toward -z from the boss, with the boss root at z 8.
        bossFire.spawnpoint1.localPosition = new Vector3(0f, 1f, -2f);
        s.bossRoot.transform.position = new Vector3(0f, 0f, 8f);
        s.bossRoot.SetActive(true);
        // With 2 health left, the bullet from the BossShoot event must bring health to zero within
        // 1 s, kill the cow and leave its velocity at zero.
        s.pen.cur_healthC = 2f;
        EngineHost.FireAnimationEvent(s.boss, "BossShoot");
        Assert.True(EngineHost.RunUntil(() => s.pen.cur_healthC <= 0f, 1f));
        Assert.True(PlayerMissionMode.instance.die);
        Assert.Equal(Vector3.zero, s.cowBody.velocity);
        EngineHost.Advance(1.05f);
        Assert.True(s.pen.LoseImage.activeSelf);
    }

    [Fact]
    public void EnemyRocketsWearTheBoughtHelperDown()
    {
        // Both prefs are set before the scene opens, and the test then treats helper 0 as in play.
        PlayerPrefs.SetInt("humanroidvalue", 1);
        PlayerPrefs.SetInt("OpenPopUp", 1);
        PenScene s = PenScene.Open("Pen_Mission5", 4);
        // Each enemy rocket takes FDecrease[0] = 50 from the helper: 50 remains after the first
        // rocket (i = 0) and 0 after the second. The rockets spawn at (50, 0, 50), and the cow
        // keeps 100.
        s.pen.FDecrease[0] = 50f;
        GameObject helper = s.helpers[0];
        // A trigger collider, so Trigger has a collider on the helper to hit.
        helper.AddComponent<BoxCollider>().isTrigger = true;
        for (int i = 0; i < 2; i++)
        {
            GameObject rocket = Object.Instantiate(s.rocket, new Vector3(50f, 0f, 50f), Quaternion.identity);
            rocket.tag = "BulletEnemy";
            EngineHost.Trigger(rocket, helper.GetComponent<Collider>());
            Assert.Equal(50f - 50f * i, s.pen.cur_healthF);
        }
        // At zero, the helper's bar is empty, HumanroidDie is set, its agent is stopped, and the
        // helper is deactivated within 2.6 s.
        Assert.Equal(0f, s.pen.FriendImg[0].fillAmount);
        Assert.True(helper.GetComponent<EnemyFire>().HumanroidDie && s.enemies.navmesh_H.isStopped);
        Assert.Equal(100f, s.pen.cur_healthC);
        EngineHost.Advance(2.6f);
        Assert.False(helper.activeSelf);
    }

    [Fact]
    public void BatHitsOnlyWhileTheCowTurns()
    {
        PenScene s = PenScene.Open("Pen_Mission3", 2, 0, new[] { 8, -1, -1, -1, -1 });
        new GameObject("Audio").AddComponent<AudioController>();
        // The bat is a box collider tagged bat under the cow; gun 8 is equipped and an
        // AudioController exists.
        GameObject bat = PenScene.Make<BoxCollider>("Bat", s.cow).gameObject;
        bat.tag = "bat";
        bat.AddComponent<Bat>();
        GameObject body = s.FirstIntruder();
        Collider target = body.GetComponent<Collider>();

        // A bat touch while the cow isn't turning does nothing. After RightRotation, a touch adds
        // 4 hits, plays bathit and flings the body at 500.
        EngineHost.Trigger(bat, target);
        Assert.Equal(0, body.GetComponent<EnemyFire>().Bullet_Hit_Count);
        s.pen.RightRotation();
        EngineHost.Trigger(bat, target);
        Assert.Equal(4, body.GetComponent<EnemyFire>().Bullet_Hit_Count);
        Assert.True(body.GetComponent<Animation>().IsPlaying("bathit"));
        Assert.Equal(500f, body.GetComponent<Rigidbody>().velocity.magnitude, 2);
        // The next turning touch leaves the intruder alive, and the one after kills it.
        EngineHost.Trigger(bat, target);
        Assert.Single(s.Intruders());
        EngineHost.Trigger(bat, target);
        Assert.Empty(s.Intruders());
        Assert.True(body.GetComponent<Animation>().IsPlaying("Die"));
    }

    [Fact]
    public void WaterDrownsIntrudersAndTheCow()
    {
        PenScene s = PenScene.Open("Pen_Mission3", 2);
        GameObject pond = PenScene.Make<BoxCollider>("Pond").gameObject;
        pond.AddComponent<WaterEnemyCollision>();
        GameObject body = s.FirstIntruder();
        // An intruder touching the pond sets EnemyDie, leaves the list and plays Die.
        EngineHost.Collide(pond, body);
        Assert.True(body.GetComponent<EnemyFire>().EnemyDie);
        Assert.Empty(s.Intruders());
        Assert.True(body.GetComponent<Animation>().IsPlaying("Die"));

        GameObject lake = PenScene.Tagged("Lake", "Water");
        Transform shadow = s.cow.transform.GetChild(1);
        // The cow touching the Water lake hides the lake, marks the cow dead, makes one ripples
        // clone and frees the shadow; 0.32 s later the body is kinematic.
        EngineHost.Collide(s.cow, lake);
        Assert.False(lake.activeSelf);
        Assert.True(PlayerMissionMode.instance.die);
        Assert.Single(PenScene.Clones("RipplesPlane"));
        Assert.Null(shadow.parent);
        EngineHost.Advance(0.32f);
        Assert.True(s.cowBody.isKinematic);
        // A drowned cow takes no stone damage; the lose screen follows within 1.1 s and costs one
        // life.
        EngineHost.Collide(s.cow, PenScene.Tagged("Stone", "Element"));
        Assert.Equal(100f, s.pen.cur_healthC);
        Assert.True(EngineHost.RunUntil(() => s.pen.LoseImage.activeSelf, 1.1f));
        Assert.Equal(4, s.life.currentPlayerLives);

        // A boss in the water goes the same way, and its own death runs.
        s.enemies.StartCoroutine(s.enemies.CreateBoss());
        EngineHost.Advance(1.05f);
        EngineHost.Collide(pond, s.boss);
        Assert.True(s.boss.GetComponent<EnemyFire>().BossDie && s.boss.GetComponent<Animation>().IsPlaying("Die"));
        Assert.DoesNotContain(s.enemies.enemies, e => e.transform == s.bossRoot.transform);
    }
}

public class J22PenHazardTests : World
{
    static GameObject Template(string name)
    {
        // Tagged Element, with no gravity and a sphere collider. It is left inactive, so only its
        // clones act and the template itself doesn't show up in Clones.
        GameObject go = PenScene.Tagged(name, "Element");
        go.SetActive(false);
        go.AddComponent<Rigidbody>().useGravity = false;
        go.AddComponent<SphereCollider>();
        return go;
    }

    /// <summary>A boulder thrower at z 20 facing -z, throwing from the start points.</summary>
    static void Boulders(params Vector3[] starts)
    {
        GameObject go = new GameObject("Boulders");
        // Built inactive so BoulderMechanics starts with its templates and start points set; the
        // 180-degree turn about y makes it face -z.
        go.SetActive(false);
        go.transform.position = new Vector3(0f, 0f, 20f);
        go.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
        BoulderMechanics b = go.AddComponent<BoulderMechanics>();
        b.Boulder1 = Template("Boulder1");
        b.Boulder2 = Template("Boulder2");
        b.startPos = starts;
        go.SetActive(true);
    }

    [Fact]
    public void TrapsThrowOnTheirTimers()
    {
        // Four start points spread across x, all at z 10.
        Vector3[] starts = { new Vector3(-3f, 0f, 10f), new Vector3(-1f, 0f, 10f), new Vector3(1f, 0f, 10f), new Vector3(3f, 0f, 10f) };
        Boulders(starts);
        XbowManager bow = PenScene.Make<Animation>("Xbow").gameObject.AddComponent<XbowManager>();
        // The bow's Shoot clip lasts 0.5 s, and the nock is at (5, 1, 0), turned 90 degrees about
        // y.
        EngineHost.AddAnimationClip(bow.GetComponent<Animation>(), "Shoot", 0.5f);
        bow.Arrow = Template("Arrow");
        bow.Arrow_Trans = PenScene.Make<Transform>("Nock", bow.gameObject);
        bow.Arrow_Trans.position = new Vector3(5f, 1f, 0f);
        bow.Arrow_Trans.rotation = Quaternion.Euler(0f, 90f, 0f);
        bow.Effect = PenScene.Make<ParticleSystem>("Twang", bow.gameObject);
        GameObject logs = new GameObject("LogTrap");
        logs.SetActive(false);
        // The log trap sits 50 up, with its chute as a child.
        logs.transform.position = new Vector3(0f, 50f, 0f);
        WoodenlogMechanics log = logs.AddComponent<WoodenlogMechanics>();
        log.StartPos = PenScene.Make<Transform>("Chute", logs);
        log.Woodenlog = Template("Log");
        log.Effect = PenScene.Make<ParticleSystem>("Dust", logs);
        logs.SetActive(true);

        // Nothing is thrown during the first second. One step later, exactly one boulder appears
        // at a start point, moving toward -z at 20 to 60, and the bow shows its arrow, plays its
        // effect and plays Shoot.
        EngineHost.Advance(1f);
        Assert.Empty(PenScene.Clones("Boulder1", "Boulder2"));
        Assert.False(bow.Arrow.activeSelf);
        EngineHost.Step(0.02f);
        GameObject boulder = Assert.Single(PenScene.Clones("Boulder1", "Boulder2"));
        Assert.Contains(new Vector3(boulder.transform.position.x, 0f, 10f), starts);
        Assert.InRange(-boulder.GetComponent<Rigidbody>().velocity.z, 20f, 60f);
        Assert.True(bow.Effect.isPlaying && bow.Arrow.activeSelf && bow.GetComponent<Animation>().IsPlaying("Shoot"));

        // Event_Arrow hides the bow's arrow and launches one clone at the nock with gravity on and
        // a z speed of 60. About a second later the clone is gone and the bow's arrow shows again.
        EngineHost.FireAnimationEvent(bow.gameObject, "Event_Arrow");
        Assert.False(bow.Arrow.activeSelf);
        Rigidbody arrow = Assert.Single(PenScene.Clones("Arrow")).GetComponent<Rigidbody>();
        Assert.Equal(new Vector3(5f, 1f, 0f), arrow.position);
        Assert.True(arrow.useGravity);
        Assert.Equal(60f, arrow.velocity.z, 3);
        EngineHost.Advance(1.02f);
        Assert.True(arrow == null && bow.Arrow.activeSelf);

        // The boulder is destroyed at 7 to 7.05 s of Time.time, and the next boulder appears at 9
        // to 9.05 s.
        Assert.True(EngineHost.RunUntil(() => boulder == null, 5f));
        Assert.InRange(Time.time, 7f, 7.05f);
        Assert.True(EngineHost.RunUntil(() => PenScene.Clones("Boulder1", "Boulder2").Count == 1, 2.1f));
        Assert.InRange(Time.time, 9f, 9.05f);

        // Within 9.1 s a log appears exactly at the chute with the dust playing; one step later it
        // is one unit further toward -x.
        Vector3 chute = log.StartPos.position;
        Assert.True(EngineHost.RunUntil(() => PenScene.Clones("Log").Exists(l => l.transform.position == chute), 9.1f));
        Assert.True(log.Effect.isPlaying);
        GameObject thrown = Assert.Single(PenScene.Clones("Log"));
        EngineHost.Step(0.02f);
        Assert.Equal(chute.x - 1f, thrown.transform.position.x, 3);
    }

    [Fact]
    public void SpikesDrainTheCowWhileItStandsOnThem()
    {
        PenScene s = PenScene.Open("Pen_Mission3", 2);
        // The spikes are an Animator with a trigger BoxCollider and SpikeMechanics at x 10; one
        // step lets them start.
        Animator spikes = PenScene.Make<Animator>("Spikes");
        spikes.transform.position = new Vector3(10f, 0f, 0f);
        spikes.gameObject.AddComponent<BoxCollider>().isTrigger = true;
        spikes.gameObject.AddComponent<SpikeMechanics>();
        EngineHost.Step(0.02f);

        // Standing on the spikes sets spike to 1. Nothing is lost before 1 s, 2 health goes at 1
        // s, and 2 more every 0.5 s after that: 100, 98, 96.
        s.cow.transform.position = spikes.transform.position;
        EngineHost.Step(0.02f);
        Assert.Equal(1, spikes.GetInteger("spike"));
        EngineHost.Advance(0.96f);
        Assert.Equal(100f, s.pen.cur_healthC);
        EngineHost.Advance(0.04f);
        Assert.Equal(98f, s.pen.cur_healthC);
        EngineHost.Advance(0.5f);
        Assert.Equal(96f, s.pen.cur_healthC);

        // Stepping off sets spike to 0, and the drain stops.
        s.cow.transform.position = Vector3.zero;
        EngineHost.Step(0.02f);
        Assert.Equal(0, spikes.GetInteger("spike"));
        EngineHost.Advance(1f);
        Assert.Equal(96f, s.pen.cur_healthC);

        // From 4 health, two ticks in 1.52 s bring it to 0 and kill the cow. Health stays at 0,
        // and the lose screen follows.
        s.pen.cur_healthC = 4f;
        s.cow.transform.position = spikes.transform.position;
        EngineHost.Advance(1.52f);
        Assert.Equal(0f, s.pen.cur_healthC);
        Assert.True(PlayerMissionMode.instance.die);
        Assert.True(s.cow.GetComponent<Animation>().IsPlaying("Cow Die"));
        EngineHost.Advance(1.02f);
        Assert.True(s.pen.LoseImage.activeSelf);
        Assert.Equal(0f, s.pen.cur_healthC);
    }

    [Fact]
    public void AThrownBoulderHurtsAndKnocksTheCowBack()
    {
        PenScene s = PenScene.Open("Pen_Mission3", 2);
        Vector3 start = new Vector3(0f, 0f, 10f);
        // All four starts are the same, so whichever one is chosen, the boulder comes from (0, 0,
        // 10) at the cow at the origin. It costs 2 health within 2 s and knocks the cow up faster
        // than 200.
        Boulders(start, start, start, start);
        Assert.True(EngineHost.RunUntil(() => s.pen.cur_healthC < 100f, 2f));
        Assert.Equal(98f, s.pen.cur_healthC);
        Assert.True(s.cowBody.velocity.y > 200f);
    }
}
