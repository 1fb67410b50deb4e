// Issue 11, pen missions: J20 (flow and HUD), J21 (combat), J22 (hazards). Each test builds the
// objects of a pen mission scene as its author made them and plays it through the game's code.
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>A pen mission scene: the cow with its guns, the camera, the HUD canvas (penMode), the
/// game, weapon and enemy managers, the lives, the cage gate and an enemy prefab.</summary>
class PenScene
{
    public GameObject cow, canvas, enemyPrefab, bossRoot, boss, camera, rocketPrefab;
    public penMode pen;
    public MissionManager mission;
    public EnemyMissionManager enemies;
    public WeaponControllerMissionMode weapons;
    public EnemyFire cowFire;
    public Rigidbody cowBody;
    public LifeManager life;
    public GameObject[] helpers = new GameObject[4];

    /// <summary>Opens the scene with the pen being played, the coins and the guns equipped
    /// (slot -> gun id, -1 empty; gun 0 alone by default) with their ammo (100 by default), as the
    /// farm and the weapon shop left them; the lives manager comes from the game's start.</summary>
    public static PenScene Open(string scene, int currentPen, int coins = 0, int[] equipped = null, int[] ammo = null, bool lives = true)
    {
        EngineHost.Reset(scene);
        PlayerPrefs.SetInt("Coin", coins);
        PlayerPrefs.SetInt("Sound", 1);
        PlayerPrefs.SetInt("Music", 1);
        PenUnlockingManager.instance.currentPen = currentPen;
        WeaponsStatus status = WeaponsStatus.getInstance();
        status.weaponsEquipped = equipped ?? new[] { 0, -1, -1, -1, -1 };
        ammo = ammo ?? new[] { 100 };
        for (int i = 0; i < ammo.Length; i++)
            if (status.weaponsEquipped[i] >= 0) status.AmmoUpdated(status.weaponsEquipped[i], ammo[i]);
        PenScene s = new PenScene();
        if (lives)
        {
            GameObject lifeGo = Inactive("LifeManager");
            s.life = lifeGo.AddComponent<LifeManager>();
            GameObject heartsGo = Inactive("HeartPanel");
            LifeUIView hearts = heartsGo.AddComponent<LifeUIView>();
            hearts.Hearts = new Image[5];
            for (int i = 0; i < 5; i++) hearts.Hearts[i] = Child(heartsGo, "Heart" + i).AddComponent<Image>();
            s.life.currentLifeUIPanel = hearts;
            heartsGo.SetActive(true);
            lifeGo.SetActive(true);
        }
        return s;
    }

    /// <summary>The scene's objects, as a load (or reload) of the scene makes them.</summary>
    public PenScene()
    {
        foreach (string effect in new[] { "Prefabs/HitEffect", "Prefabs/BoomEffect", "Prefabs/RipplesPlane", "Prefabs/ExplosionNovaFire" })
            EngineHost.RegisterResource(effect, Prefab(effect.Substring(8), typeof(ParticleSystem)));

        camera = new GameObject("Main Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        camera.transform.position = new Vector3(0f, 8f, -10f);
        camera.AddComponent<FollowCamera>();

        cow = new GameObject("Cow");
        cow.tag = "Player";
        new GameObject("Model").transform.parent = cow.transform;
        new GameObject("Shadow").transform.parent = cow.transform;
        cowBody = cow.AddComponent<Rigidbody>();
        cowBody.useGravity = false;
        cowBody.constraints = RigidbodyConstraints.FreezeRotation;
        cow.AddComponent<BoxCollider>();
        EngineHost.AddAnimationClip(cow.AddComponent<Animation>(), "Cow Die", 1f);
        cow.AddComponent<AudioSource>().clip = new AudioClip();
        cowFire = cow.AddComponent<EnemyFire>();
        cow.AddComponent<CollisionManagerMission>();
        new GameObject("Helmet");

        GameObject weaponsGo = Inactive("WeaponController");
        weapons = weaponsGo.AddComponent<WeaponControllerMissionMode>();
        for (int i = 0; i < 35; i++)
        {
            weapons.weapon[i] = Child(cow, "Gun" + i);
            weapons.SpawnPoint[i] = Child(cow, "Muzzle" + i);
            GameObject shot = Child(cow, "Shot" + i);
            shot.tag = "BulletPlayer";
            weapons.ParticleEffect[i] = shot.AddComponent<ParticleSystem>();
            shot.AddComponent<CollisionManagerMission>();
        }
        for (int i = 0; i < 5; i++)
        {
            GameObject slot = new GameObject("Slot" + i);
            slot.AddComponent<Image>();
            weapons.WeaponButton[i] = slot.AddComponent<Button>();
            weapons.AmmoText[i] = new GameObject("Ammo" + i).AddComponent<Text>();
        }
        weapons.WeaponButtonNew = Child(new GameObject("WeaponGroup"), "Weapon").AddComponent<Image>();
        weapons.WeaponAmmoText = new GameObject("WeaponAmmo").AddComponent<Text>();
        for (int i = 0; i < 4; i++)
        {
            helpers[i] = Inactive("Helper" + i);
            helpers[i].tag = "Humanroid";
            helpers[i].AddComponent<NavMeshAgent>().enabled = false;
            helpers[i].AddComponent<EnemyFire>();
            weapons.Humanroid[i] = helpers[i];
        }
        rocketPrefab = Prefab("Rocket", typeof(Rigidbody), typeof(SphereCollider), typeof(BulletBazooka));
        rocketPrefab.tag = "BulletPlayer";
        rocketPrefab.GetComponent<Rigidbody>().useGravity = false;
        rocketPrefab.GetComponent<SphereCollider>().isTrigger = true;
        cowFire.BigBulletP = rocketPrefab;
        weaponsGo.SetActive(true);

        enemyPrefab = EngineHost.CreatePrefab("Intruder");
        GameObject body = Child(enemyPrefab, "Body");
        body.tag = "Enemy";
        body.AddComponent<BoxCollider>();
        body.AddComponent<Rigidbody>().useGravity = false;
        body.AddComponent<NavMeshAgent>();
        Animation anim = body.AddComponent<Animation>();
        foreach (string clip in new[] { "Run", "Attack", "Die", "bathit" }) EngineHost.AddAnimationClip(anim, clip, 1f);
        body.AddComponent<EnemyFire>();
        EngineHost.RegisterResource("Prefabs/Enemies/Intruder", enemyPrefab);

        bossRoot = new GameObject("BossRoot");
        boss = Child(bossRoot, "Boss");
        boss.tag = "Boss";
        boss.AddComponent<BoxCollider>();
        boss.AddComponent<Rigidbody>().useGravity = false;
        boss.AddComponent<NavMeshAgent>();
        EngineHost.AddAnimationClip(boss.AddComponent<Animation>(), "Die", 1f);
        boss.AddComponent<EnemyFire>();
        bossRoot.transform.position = new Vector3(0f, 0f, 40f);
        bossRoot.SetActive(false);

        GameObject enemiesGo = Inactive("EnemyManager");
        enemies = enemiesGo.AddComponent<EnemyMissionManager>();
        enemies.spawnPoints = new[] { Child(enemiesGo, "Gate1").transform, Child(enemiesGo, "Gate2").transform };
        enemies.spawnPoints[0].position = new Vector3(-20f, 0f, 30f);
        enemies.spawnPoints[1].position = new Vector3(20f, 0f, 30f);
        enemies.boss = bossRoot;
        enemiesGo.SetActive(true);

        mission = new GameObject("GameManager").AddComponent<MissionManager>();

        new GameObject("PenDoorView").transform.position = new Vector3(0f, 3f, 20f);
        GameObject gate = new GameObject("CageGate");
        gate.tag = "CageGate";
        gate.AddComponent<DOTweenAnimation>();

        canvas = Inactive("Canvas");
        canvas.AddComponent<Canvas>();
        pen = canvas.AddComponent<penMode>();
        pen.BgSound = new GameObject("BgSound");
        pen.BgSound.AddComponent<AudioSource>();
        pen.leftTop = new GameObject("BossBar").AddComponent<Image>();
        pen.rightTop = new GameObject("CowBar").AddComponent<Image>();
        pen.boss = new GameObject("BossIcon");
        pen.player = new GameObject("CowIcon");
        pen.leftEnemy = new GameObject("LeftEnemy").AddComponent<Text>();
        pen.ScoreTxt = new GameObject("Score").AddComponent<Text>();
        pen.penText = new GameObject("PenName").AddComponent<Text>();
        pen.Coins = new GameObject("Coins").AddComponent<Text>();
        pen.Items = new GameObject("Items").AddComponent<Text>();
        pen.CoinStat = new GameObject("CoinStat").AddComponent<Text>();
        pen.WarningPopUp = new GameObject("Warning");
        pen.WarningPopUp.SetActive(false);
        pen.WarningPopUPText = new GameObject("WarningText").AddComponent<Text>();
        pen.cageOpen = new GameObject("CageOpen").AddComponent<Image>();
        Child(canvas, "ShootButton").AddComponent<RectTransform>();
        pen.pauseMenu = Child(canvas, "PauseMenu");
        pen.pauseMenu.AddComponent<RectTransform>();
        pen.PopUI = new GameObject("PopUI");
        pen.PopUI.AddComponent<Canvas>().enabled = false;
        Child(pen.PopUI, "PopCamera").AddComponent<Camera>();
        pen.ControllerUI = new GameObject("ControllerUI");
        pen.ControllerUI.AddComponent<Canvas>();
        pen.GameOverPanel = Child(canvas, "GameOver");
        pen.GameOverPanel.SetActive(false);
        pen.HumanroidPanel = new GameObject("HumanroidPanel");
        pen.WinImage = EndScreen("Win", 6, 5);
        pen.LoseImage = EndScreen("Lose", 4, 3);
        for (int i = 0; i < 4; i++)
        {
            pen.Friend[i] = new GameObject("Friend" + i);
            pen.Friend[i].SetActive(false);
            pen.FriendImg[i] = new GameObject("FriendBar" + i).AddComponent<Image>();
            pen.FDecrease[i] = 10f;
            pen.HCButton[i] = new GameObject("Buy" + i).AddComponent<Button>();
        }
        GameObject overlay = new GameObject("Overlay");
        overlay.AddComponent<CanvasGroup>();
        pen.Overlay = overlay.AddComponent<DOTweenAnimation>();
        pen.Overlay.animationType = DOTweenAnimation.AnimationType.Fade;
        pen.Overlay.duration = 0.5f;
        pen.Overlay.autoPlay = false;
        canvas.SetActive(true);
    }

    /// <summary>Lets the first frames run: Start of every script, FollowCamera's first yield.</summary>
    public PenScene Started()
    {
        EngineHost.Advance(0.1f);
        return this;
    }

    public static GameObject Child(GameObject parent, string name)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        return go;
    }

    static GameObject Inactive(string name)
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        return go;
    }

    static GameObject Prefab(string name, params System.Type[] components)
    {
        GameObject go = EngineHost.CreatePrefab(name);
        foreach (System.Type t in components) go.AddComponent(t);
        return go;
    }

    /// <summary>A win or lose screen, inactive; its button (child index) holds a label.</summary>
    static GameObject EndScreen(string name, int children, int button)
    {
        GameObject go = new GameObject(name);
        for (int i = 0; i < children; i++)
        {
            GameObject c = Child(go, name + i);
            if (i == button) Child(c, "Label").AddComponent<Text>();
        }
        go.SetActive(false);
        return go;
    }

    /// <summary>The intruders alive in the manager's list (their bodies, which carry EnemyFire).</summary>
    public List<GameObject> Intruders()
    {
        List<GameObject> found = new List<GameObject>();
        foreach (EnemyMission e in enemies.enemies)
            if (e.transform != bossRoot.transform) found.Add(e.transform.GetChild(0).gameObject);
        return found;
    }

    /// <summary>Holds the shoot button for the given time.</summary>
    public void Shoot(float seconds)
    {
        mission.ShootOn();
        EngineHost.Advance(seconds);
        mission.ShootOff();
    }

    /// <summary>Five hits of the gun's muzzle particles kill an intruder; its Die clip's event
    /// then reports the death.</summary>
    public void Kill(GameObject body, ParticleSystem shot)
    {
        for (int i = 0; i < 5; i++) Assert.True(EngineHost.ParticleHit(shot, body));
        Assert.True(body.GetComponent<Animation>().IsPlaying("Die"));
        EngineHost.FireAnimationEvent(body, "Enemy_Die");
    }

    public int Count(string clone)
    {
        int n = 0;
        foreach (ParticleSystem p in Object.FindObjectsOfType<ParticleSystem>())
            if (p.name == clone + "(Clone)") n++;
        return n;
    }
}

public class J20PenMissionFlowTests : World
{
    [Fact]
    public void MissionRunsFromTheCounterToTheWin()
    {
        PenScene s = PenScene.Open("Pen_Mission3", 2, 100).Started();
        Assert.Equal(100f, s.pen.cur_healthB);
        Assert.Equal(100f, s.pen.cur_healthC);
        Assert.Equal(100f, s.pen.cur_healthF);
        Assert.Equal(7, s.pen.totalEnemy);
        Assert.Equal("0s", s.pen.ScoreTxt.text);
        s.pen.OnScore();

        s.Shoot(0.1f);
        EngineHost.Advance(14.1f, 0.1f);
        Assert.Equal("14s", s.pen.ScoreTxt.text);
        List<GameObject> intruders = s.Intruders();
        Assert.Equal(7, intruders.Count);
        s.Kill(intruders[0], s.weapons.ParticleEffect[0]);
        Assert.Equal("6", s.pen.leftEnemy.text);
        foreach (GameObject body in intruders.GetRange(1, 6)) s.Kill(body, s.weapons.ParticleEffect[0]);
        Assert.Equal("0", s.pen.leftEnemy.text);
        Assert.False(s.bossRoot.activeSelf);
        EngineHost.Advance(1.1f);
        Assert.True(s.bossRoot.activeSelf);

        s.boss.GetComponent<EnemyFire>().Boss_Die();
        Assert.True(EngineHost.RunUntil(() => s.pen.WinImage.activeSelf, 6f));
        Assert.True(s.pen.GameOverPanel.activeSelf);
        Assert.False(s.pen.LoseImage.activeSelf);
        Assert.Equal("1500", s.pen.Coins.text);
        Assert.Equal(1600, PlayerPrefs.GetInt("Coin"));
        Assert.Equal(3, PenUnlockingManager.instance.penLevel);
        Assert.Equal(3, PenUnlockingManager.instance.currentPen);
        Assert.True(PlayerPrefs.HasKey("BestScore3"));
        string time = s.pen.ScoreTxt.text;
        Assert.Equal(time, s.pen.Items.text);
        EngineHost.Advance(2f);
        Assert.Equal(time, s.pen.ScoreTxt.text);
    }

    [Fact]
    public void ReplayedPenWinsNoCoins()
    {
        PenScene s = PenScene.Open("Pen_Mission3", 2, 100).Started();
        PenUnlockingManager.instance.penLevel = 5;
        s.pen.GameOverUI_Win();
        Assert.Equal("0", s.pen.Coins.text);
        Assert.Equal(100, PlayerPrefs.GetInt("Coin"));
        Assert.Equal(5, PenUnlockingManager.instance.penLevel);
    }

    [Fact]
    public void HelperIsBoughtOnlyForItsPrice()
    {
        PenScene s = PenScene.Open("Pen_Mission5", 4, 6000, lives: false).Started();
        Assert.Equal(0f, Time.timeScale);
        Assert.True(s.pen.PopUI.GetComponent<Canvas>().enabled);
        Assert.True(s.pen.HCButton[0].interactable);

        s.pen.SelectHumanroid(2);
        Assert.True(s.pen.WarningPopUp.activeSelf);
        Assert.Equal(6000, PlayerPrefs.GetInt("Coin"));
        EngineHost.Advance(2.1f);
        Assert.False(s.pen.WarningPopUp.activeSelf);

        s.pen.SelectHumanroid(1);
        Assert.Equal(1000, PlayerPrefs.GetInt("Coin"));
        Assert.Equal(1000, PlayerData.instance.currentData["Coin"]);
        Assert.Equal(1, PlayerPrefs.GetInt("humanroidvalue"));
        EngineHost.Step(0.02f);
        Assert.True(s.cow == null);

        s = new PenScene().Started();
        Assert.Equal(1f, Time.timeScale);
        Assert.False(s.pen.PopUI.GetComponent<Canvas>().enabled);
        Assert.Equal(0, PlayerPrefs.GetInt("OpenPopUp"));
        Assert.True(s.pen.Friend[0].activeSelf);
        Assert.True(s.helpers[0].activeSelf);
        Assert.True(s.helpers[0].GetComponent<NavMeshAgent>().enabled);
        Assert.Same(s.helpers[0].GetComponent<NavMeshAgent>(), s.enemies.navmesh_H);
    }

    [Fact]
    public void EscapePausesAndResumes()
    {
        PenScene s = PenScene.Open("Pen_Mission3", 2).Started();
        s.pen.OnScore();
        EngineHost.Advance(1.02f);
        Transform shoot = s.canvas.transform.Find("ShootButton");

        EngineHost.PressKey(KeyCode.Escape);
        EngineHost.Step(0.02f);
        EngineHost.ReleaseKey(KeyCode.Escape);
        Assert.True(s.pen.PauseStat);
        Assert.True(s.pen.pauseMenu.activeSelf);
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(s.pen.pauseMenu.transform.GetSiblingIndex() - 1, shoot.GetSiblingIndex());
        EngineHost.Advance(3f);
        Assert.Equal("1s", s.pen.ScoreTxt.text);

        EngineHost.PressKey(KeyCode.Escape);
        EngineHost.Step(0.02f);
        EngineHost.ReleaseKey(KeyCode.Escape);
        Assert.False(s.pen.PauseStat);
        Assert.False(s.pen.pauseMenu.activeSelf);
        Assert.Equal(1f, Time.timeScale);
        EngineHost.Advance(1f);
        Assert.Equal("2s", s.pen.ScoreTxt.text);
    }

    [Fact]
    public void LossCostsOneLife()
    {
        PenScene s = PenScene.Open("Pen_Mission3", 2).Started();
        s.pen.OnScore();
        EngineHost.Advance(1.02f);
        PlayerMissionMode.instance.CowDie();
        Assert.True(s.cow.GetComponent<Animation>().IsPlaying("Cow Die"));
        EngineHost.Advance(1.02f);
        Assert.True(s.pen.LoseImage.activeSelf);
        Assert.True(s.pen.GameOverPanel.activeSelf);
        Assert.Equal("1s", s.pen.Items.text);
        Assert.Equal(4, s.life.currentPlayerLives);

        s.pen.GameOverUI_Lose();
        EngineHost.Advance(1.02f);
        Assert.Equal(4, s.life.currentPlayerLives);
        Assert.Equal("1s", s.pen.ScoreTxt.text);
    }

    [Fact]
    public void CowRunsAndTurnsWithTheCameraBehind()
    {
        PenScene s = PenScene.Open("Pen_Mission3", 2).Started();
        Vector3 offset = s.camera.transform.position - s.cow.transform.position;

        EngineHost.SetAxis("Horizontal", 1f);
        EngineHost.Advance(0.5f);
        Assert.Equal(10f, s.cowBody.velocity.x, 3);
        Assert.InRange(s.cow.transform.position.x, 4.5f, 5.1f);
        Assert.Equal(1f, s.cow.transform.forward.x, 3);
        Assert.Equal(offset, s.camera.transform.position - s.cow.transform.position);
        EngineHost.SetAxis("Horizontal", 0f);
        EngineHost.Advance(0.1f);
        Assert.Equal(Vector3.zero, s.cowBody.velocity);

        float yaw = s.cow.transform.eulerAngles.y;
        s.pen.RightRotation();
        for (int i = 0; i < 10; i++) EngineHost.Step(0.02f);
        Assert.Equal(yaw + 12f, s.cow.transform.eulerAngles.y, 2);
        s.pen.LeftRotation();
        for (int i = 0; i < 5; i++) EngineHost.Step(0.02f);
        s.pen.StopRotation();
        for (int i = 0; i < 5; i++) EngineHost.Step(0.02f);
        Assert.Equal(yaw + 6f, s.cow.transform.eulerAngles.y, 2);
        Assert.Equal(offset, s.camera.transform.position - s.cow.transform.position);
    }
}

public class J21PenCombatTests : World
{
    [Fact]
    public void GunShotsSpendAmmoAndKillAnIntruder()
    {
        PenScene s = PenScene.Open("Pen_Mission3", 2).Started();
        Assert.True(EngineHost.RunUntil(() => s.Intruders().Count == 1, 2.5f));
        GameObject body = s.Intruders()[0];
        ParticleSystem shot = s.weapons.ParticleEffect[0];
        Assert.False(EngineHost.ParticleHit(shot, body));

        s.Shoot(0.9f);
        Assert.Equal(95, s.weapons.ammoleft);
        Assert.Equal("95", s.weapons.WeaponAmmoText.text);
        for (int i = 0; i < 4; i++) EngineHost.ParticleHit(shot, body);
        Assert.Single(s.Intruders());
        EngineHost.ParticleHit(shot, body);
        Assert.Empty(s.Intruders());
        Assert.True(body.GetComponent<Animation>().IsPlaying("Die"));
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
        PenScene s = PenScene.Open("Pen_Mission3", 2, 0, new[] { 3, 0, -1, -1, -1 }, new[] { 2, 100 }).Started();
        Assert.Equal(3, s.weapons.ActiveWeapon);
        Assert.Equal(2, s.weapons.ammoleft);
        Assert.Equal(2, s.weapons.Damage);
        Assert.True(s.weapons.weapon[6].activeSelf && s.weapons.weapon[7].activeSelf && !s.weapons.weapon[0].activeSelf);
        Assert.Same(s.weapons.SpawnPoint[6].transform, s.cowFire.spawnpoint1);
        Assert.Equal(100, WeaponsStatus.Instance.GetAmmo(0));

        s.Shoot(0.3f);
        Assert.Equal(0, WeaponsStatus.Instance.GetAmmo(3));
        Assert.Equal(0, s.weapons.ActiveWeapon);
        Assert.Equal(1, s.weapons.Damage);
        Assert.False(s.weapons.ControlON);
        s.Shoot(0.4f);
        Assert.Equal(100, s.weapons.ammoleft);
        EngineHost.Advance(0.2f);
        Assert.True(s.weapons.ControlON);
        s.Shoot(0.1f);
        Assert.Equal(99, s.weapons.ammoleft);

        s.weapons.OnWeaponButtonpressed();
        Assert.Equal(3, s.weapons.ActiveWeapon);
        Assert.Equal(0, s.weapons.ammoleft);
        Assert.Equal(99, WeaponsStatus.Instance.GetAmmo(0));
    }

    [Fact]
    public void RocketsFromWeapon21UpKillAtTenDamage()
    {
        PenScene s = PenScene.Open("Pen_Mission3", 2, 0, new[] { 23, -1, -1, -1, -1 }, new[] { 2 }).Started();
        PlayerPrefs.SetInt("Sound", 0);
        Assert.True(EngineHost.RunUntil(() => s.Intruders().Count == 1, 2.5f));
        GameObject body = s.Intruders()[0];

        s.Shoot(0.05f);
        BulletBazooka[] rockets = Object.FindObjectsOfType<BulletBazooka>();
        Assert.Single(rockets);
        Assert.Equal(s.cow.transform.forward * 20f, rockets[0].GetComponent<Rigidbody>().velocity);
        Assert.Equal(1, s.weapons.ammoleft);
        EngineHost.Trigger(rockets[0].gameObject, body.GetComponent<Collider>());
        Assert.False(rockets[0].gameObject.activeSelf);
        Assert.Equal(1, s.Count("ExplosionNovaFire"));
        Assert.Equal(10, body.GetComponent<EnemyFire>().Bullet_Hit_Count);
        Assert.Empty(s.Intruders());

        EngineHost.Advance(0.5f);
        s.Shoot(0.05f);
        Assert.Equal(0, s.weapons.ammoleft);
        EngineHost.Advance(0.55f);
        Assert.Empty(Object.FindObjectsOfType<BulletBazooka>());
        Assert.Equal(1, s.Count("ExplosionNovaFire"));
    }

    [Fact]
    public void BossBarEmptiesByItsHitsAndTheBossDiesOnce()
    {
        PenScene s = PenScene.Open("Pen_Mission3", 2, 0, new[] { 19, -1, -1, -1, -1 }).Started();
        s.Shoot(0.05f);
        s.enemies.StartCoroutine(s.enemies.CreateBoss());
        EngineHost.Advance(1.05f);
        Assert.True(s.bossRoot.activeSelf);
        ParticleSystem shot = s.weapons.ParticleEffect[28];

        EngineHost.ParticleHit(shot, s.boss);
        Assert.Equal(100f - 100f / 49 * 8, s.pen.cur_healthB, 3);
        Assert.Equal(s.pen.cur_healthB / 100f, s.pen.leftTop.fillAmount, 3);
        for (int i = 0; i < 5; i++) EngineHost.ParticleHit(shot, s.boss);
        Assert.True(s.pen.cur_healthB > 0f);
        Assert.Equal("Player", s.cow.tag);
        EngineHost.ParticleHit(shot, s.boss);
        Assert.Equal(0f, s.pen.leftTop.fillAmount);
        Assert.True(s.boss.GetComponent<EnemyFire>().BossDie);
        Assert.True(s.boss.GetComponent<Animation>().IsPlaying("Die"));
        Assert.Empty(s.enemies.enemies.FindAll(e => e.transform == s.bossRoot.transform));
        Assert.Equal("Untagged", s.cow.tag);
        EngineHost.ParticleHit(shot, s.boss);
    }

    [Theory]
    [InlineData(false, 98f)]
    [InlineData(true, 99f)]
    public void ElementsHurtAndKnockTheCowBack(bool shield, float health)
    {
        if (shield)
        {
            ShieldStatus.Instance.shieldStatus = new ShieldStatus();
            ShieldStatus.Instance.OnShieldEquipped();
        }
        PenScene s = PenScene.Open("Pen_Mission3", 2).Started();
        GameObject helmet = null;
        foreach (GameObject go in Object.FindObjectsOfType<GameObject>()) if (go.name == "Helmet") helmet = go;
        Assert.Equal(shield, helmet != null);
        GameObject stone = new GameObject("Stone");
        stone.tag = "Element";

        EngineHost.Collide(s.cow, stone);
        Assert.Equal(health, s.pen.cur_healthC);
        Assert.Equal(health / 100f, s.pen.rightTop.fillAmount, 3);
        Assert.Equal(250f, s.cowBody.velocity.y, 3);
        PlayerMissionMode.instance.transform.GetComponent<Animation>().Play("Cow Die");
        EngineHost.Collide(s.cow, stone);
        Assert.Equal(health, s.pen.cur_healthC);
    }

    [Fact]
    public void HealthAtZeroOffersOneRevive()
    {
        PenScene s = PenScene.Open("Pen_Mission3", 2).Started();
        new GameObject("Ads").AddComponent<AdManagerPrineRia>();
        GameObject panel = EngineHost.CreatePrefab("RevivePanel");
        panel.AddComponent<RevivePlayer>().TimerImage = PenScene.Child(panel, "Timer").AddComponent<Image>();
        EngineHost.RegisterResource("RevivePanel", panel);
        EngineHost.Step(0.02f);
        GameObject stone = new GameObject("Stone");
        stone.tag = "Element";

        s.pen.cur_healthC = 1f;
        EngineHost.Collide(s.cow, stone);
        RevivePlayer revive = Object.FindObjectOfType<RevivePlayer>();
        Assert.NotNull(revive);
        Assert.Same(s.canvas.transform, revive.transform.parent);
        Assert.Equal(0f, Time.timeScale);
        Assert.False(PlayerMissionMode.instance.die);
        EngineHost.Step(0.02f);
        revive.OnWatchAdsPressed();
        EngineHost.Step(0.02f);
        Assert.Equal(50f, s.pen.cur_healthC);
        Assert.Equal(1f, Time.timeScale);

        s.pen.cur_healthC = 2f;
        EngineHost.Collide(s.cow, stone);
        Assert.Null(Object.FindObjectOfType<RevivePlayer>());
        Assert.True(PlayerMissionMode.instance.die);
        EngineHost.Advance(1.05f);
        Assert.True(s.pen.LoseImage.activeSelf);
    }

    [Fact]
    public void EnemyShotsHurtTheCowAtMostTwiceASecond()
    {
        PenScene s = PenScene.Open("Pen_Mission3", 2).Started();
        GameObject gun = new GameObject("EnemyShots");
        gun.tag = "BulletEnemy";
        ParticleSystem shots = gun.AddComponent<ParticleSystem>();
        gun.AddComponent<CollisionManagerMission>();
        shots.Play();

        EngineHost.ParticleHit(shots, s.cow);
        EngineHost.ParticleHit(shots, s.cow);
        Assert.Equal(98f, s.pen.cur_healthC);
        EngineHost.Advance(0.52f);
        EngineHost.ParticleHit(shots, s.cow);
        Assert.Equal(96f, s.pen.cur_healthC);
    }

    [Fact]
    public void EnemyRocketsAndBossShotsHitAndPushTheCow()
    {
        PenScene s = PenScene.Open("Pen_Mission3", 2).Started();
        GameObject rocket = Object.Instantiate(s.rocketPrefab, new Vector3(0f, 0f, 3f), Quaternion.identity);
        rocket.tag = "BulletEnemy";
        EngineHost.Trigger(rocket, s.cow.GetComponent<Collider>());
        Assert.Equal(98f, s.pen.cur_healthC);
        Assert.Equal(500f, s.cowBody.velocity.y, 3);
        Assert.Equal(1, s.Count("ExplosionNovaFire"));
        EngineHost.Step(0.02f);
        Assert.True(rocket == null);

        s.cowBody.velocity = Vector3.zero;
        GameObject bullet = EngineHost.CreatePrefab("BossShot");
        bullet.tag = "BulletEnemy";
        bullet.AddComponent<Rigidbody>().useGravity = false;
        bullet.AddComponent<SphereCollider>().isTrigger = true;
        bullet.AddComponent<BulletFinalBoss>();
        EnemyFire bossFire = s.boss.GetComponent<EnemyFire>();
        bossFire.BigBullet = bullet;
        bossFire.spawnpoint1 = PenScene.Child(s.boss, "Mouth").transform;
        bossFire.spawnpoint1.localPosition = new Vector3(0f, 1f, -2f);
        s.bossRoot.transform.position = new Vector3(0f, 0f, 8f);
        s.bossRoot.SetActive(true);
        s.pen.cur_healthC = 2f;
        EngineHost.FireAnimationEvent(s.boss, "BossShoot");
        Assert.True(EngineHost.RunUntil(() => s.pen.cur_healthC <= 0f, 1f));
        Assert.True(PlayerMissionMode.instance.die);
        Assert.Equal(Vector3.zero, s.cowBody.velocity);
        EngineHost.Advance(1.05f);
        Assert.True(s.pen.LoseImage.activeSelf);
    }

    [Fact]
    public void BatHitsOnlyWhileTheCowTurns()
    {
        PenScene s = PenScene.Open("Pen_Mission3", 2, 0, new[] { 8, -1, -1, -1, -1 }).Started();
        new GameObject("Audio").AddComponent<AudioController>();
        GameObject bat = PenScene.Child(s.cow, "Bat");
        bat.tag = "bat";
        bat.AddComponent<BoxCollider>().isTrigger = true;
        bat.AddComponent<Bat>();
        Assert.True(EngineHost.RunUntil(() => s.Intruders().Count == 1, 2.5f));
        GameObject body = s.Intruders()[0];
        EnemyFire fire = body.GetComponent<EnemyFire>();

        EngineHost.Trigger(bat, body.GetComponent<Collider>());
        Assert.Equal(0, fire.Bullet_Hit_Count);
        s.pen.RightRotation();
        EngineHost.Trigger(bat, body.GetComponent<Collider>());
        Assert.Equal(4, fire.Bullet_Hit_Count);
        Assert.True(body.GetComponent<Animation>().IsPlaying("bathit"));
        Assert.Equal(500f, body.GetComponent<Rigidbody>().velocity.magnitude, 2);
        EngineHost.Trigger(bat, body.GetComponent<Collider>());
        Assert.Single(s.Intruders());
        EngineHost.Trigger(bat, body.GetComponent<Collider>());
        Assert.Empty(s.Intruders());
        Assert.True(body.GetComponent<Animation>().IsPlaying("Die"));
    }

    [Fact]
    public void WaterDrownsIntrudersAndTheBoss()
    {
        PenScene s = PenScene.Open("Pen_Mission3", 2).Started();
        GameObject pond = new GameObject("Pond");
        pond.AddComponent<BoxCollider>();
        pond.AddComponent<WaterEnemyCollision>();
        Assert.True(EngineHost.RunUntil(() => s.Intruders().Count == 1, 2.5f));
        GameObject body = s.Intruders()[0];

        EngineHost.Collide(pond, body);
        Assert.True(body.GetComponent<EnemyFire>().EnemyDie);
        Assert.Empty(s.Intruders());
        Assert.True(body.GetComponent<Animation>().IsPlaying("Die"));

        s.enemies.StartCoroutine(s.enemies.CreateBoss());
        EngineHost.Advance(1.05f);
        EngineHost.Collide(pond, s.boss);
        Assert.True(s.boss.GetComponent<EnemyFire>().BossDie);
        Assert.True(s.boss.GetComponent<Animation>().IsPlaying("Die"));
        Assert.Empty(s.enemies.enemies);
        Assert.Equal("Untagged", s.cow.tag);
    }

    [Fact]
    public void TheCowDrownsInWater()
    {
        PenScene s = PenScene.Open("Pen_Mission3", 2).Started();
        GameObject lake = new GameObject("Lake");
        lake.tag = "Water";
        Transform shadow = s.cow.transform.GetChild(1);

        EngineHost.Collide(s.cow, lake);
        Assert.False(lake.activeSelf);
        Assert.True(PlayerMissionMode.instance.die);
        Assert.Equal(1, s.Count("RipplesPlane"));
        Assert.Null(shadow.parent);
        Assert.Equal(10f, s.cowBody.mass);
        EngineHost.Advance(0.32f);
        Assert.True(s.cowBody.isKinematic);
        GameObject stone = new GameObject("Stone");
        stone.tag = "Element";
        EngineHost.Collide(s.cow, stone);
        Assert.Equal(100f, s.pen.cur_healthC);
        Assert.True(EngineHost.RunUntil(() => s.pen.LoseImage.activeSelf, 1.1f));
        Assert.Equal(4, s.life.currentPlayerLives);
    }
}
