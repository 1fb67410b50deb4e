// Issue 5: the home screen and settings (J4), lives (J6), the wheel of fortune (J7), the map and
// pen select (J8). Each test builds the objects the home scene ("Splash") holds, as its author
// wired them, and drives them through EngineHost.
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>The home scene's objects, built inactive, wired, then woken, as a loaded scene is.</summary>
class HomeScene
{
    public SceneLoader loader;
    public AudioController audio;
    public LifeManager lives;
    public HomeUIManager home;
    public SettingsScreen settings;
    public SampleRotation wheel;
    public LifeUIView hearts;
    public Sprite[] prizes;

    public static T Make<T>(string name, Transform parent = null) where T : Component
    {
        GameObject go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        return go.GetComponent<T>() ?? go.AddComponent<T>();
    }

    public static GameObject Child(string name, Transform parent, bool active = true)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent, false);
        go.SetActive(active);
        return go;
    }

    /// <summary>A panel tween: fades its canvas group in when played forward.</summary>
    public static DOTweenAnimation Fade(string name, Transform parent, float duration = 0.3f)
    {
        CanvasGroup g = Make<CanvasGroup>(name, parent);
        g.alpha = 0f;
        DOTweenAnimation a = g.gameObject.AddComponent<DOTweenAnimation>();
        a.animationType = DOTweenAnimation.AnimationType.Fade;
        a.endValueFloat = 1f;
        a.duration = duration;
        a.autoPlay = false;
        return a;
    }

    public static Button ButtonTo(UnityAction action, Transform parent = null)
    {
        Button b = Make<Button>("Button", parent);
        b.onClick.AddListener(action);
        return b;
    }

    public static AudioClip Clip(string name)
    {
        AudioClip c = AudioClip.Create(name, 22050, 1, 44100, false);
        c.name = name;
        return c;
    }

    public static Sprite Sprite(string name)
    {
        Sprite s = UnityEngine.Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero);
        s.name = name;
        return s;
    }

    /// <summary>Popup parts shared by SceneLoader and LifeManager.</summary>
    static DOTweenAnimation Popup(Transform parent, out GameObject single, out GameObject two, out Text message, out Text ok, out Text cancel, out Text okSingle)
    {
        DOTweenAnimation popup = Fade("Popup", Child("PopupRoot", parent).transform, 0.2f);
        popup.gameObject.SetActive(false);
        single = Child("Single", popup.transform);
        two = Child("Double", popup.transform);
        message = Make<Text>("Message", popup.transform);
        ok = Make<Text>("Ok", two.transform);
        cancel = Make<Text>("Cancel", two.transform);
        okSingle = Make<Text>("OkSingle", single.transform);
        return popup;
    }

    /// <summary>The home scene as the game starts it (prefs as SplashFlow leaves them on a first run).
    /// farmLoaded builds what the farm scene holds when it loads.</summary>
    public static HomeScene Build(bool wofAvailable = false)
    {
        EngineHost.Reset("Splash");
        EngineHost.SetScreenSize(1920, 1080);
        if (!PlayerPrefs.HasKey("Music")) PlayerPrefs.SetInt("Music", 1);
        if (!PlayerPrefs.HasKey("Sound")) PlayerPrefs.SetInt("Sound", 1);
        PlayerPrefs.SetInt("isWofAvailable", wofAvailable ? 1 : 0);
        SceneManager.sceneLoaded += (scene, mode) =>
        {
            if (scene.name == "Farm") new GameObject("Train").AddComponent<AudioSource>();
            if (scene.name == "Farm" || scene.name.StartsWith("Pen_Miss"))
                new GameObject("MobileSingleStickControl").AddComponent<RectTransform>();
        };

        HomeScene s = new HomeScene();
        // Each part is a root object of the scene; all wake together once wired.
        List<GameObject> roots = new List<GameObject>();
        Func<string, Transform> root = name =>
        {
            GameObject go = new GameObject(name);
            go.SetActive(false);
            roots.Add(go);
            return go.transform;
        };
        Make<Camera>("UI Camera", root("Cameras")).gameObject.AddComponent<AudioListener>();
        Make<WebServices>("WebServices", root("Web"));
        Make<WOFController>("WOFController", root("Wof"));

        s.audio = Make<AudioController>("AudioController", root("Audio"));
        s.audio.FarmClip = Clip("Farm");
        s.audio.Rooster = Clip("Rooster");
        s.audio.FarmHen = Clip("Hen");
        s.audio.CowMoo = Clip("Moo");
        s.audio.ButtonClick = Clip("Click");
        s.audio.WheelRotate = Clip("Wheel");
        s.audio.HeartRevive = Clip("Heart");

        s.loader = Make<SceneLoader>("SceneLoader", root("Loader"));
        s.loader.thisAnimation = Fade("Fader", s.loader.transform);
        s.loader.loaderAnimation = Fade("Loader", s.loader.transform);
        s.loader.loadingRotator = Fade("Rotator", s.loader.transform);
        s.loader.loadingScaler = Fade("Scaler", s.loader.transform);
        s.loader.popupScaleAnimation = Fade("PopupScale", s.loader.transform);
        s.loader.loadingBufferTime = 0.2f;
        s.loader.Popup = Popup(s.loader.transform, out s.loader.SingleOption, out s.loader.DoubleOption,
            out s.loader.PopupMessage, out s.loader.OkPopup, out s.loader.CancelButtonText, out s.loader.OkSingleText);

        s.lives = Make<LifeManager>("LifeManager", root("Lives"));
        s.lives.popupScaleAnimation = Fade("PopupScale", s.lives.transform);
        s.lives.Popup = Popup(s.lives.transform, out s.lives.SingleOption, out s.lives.DoubleOption,
            out s.lives.PopupMessage, out s.lives.OkPopup, out s.lives.CancelButtonText, out s.lives.OkSingleText);
        s.lives.HeartPanel = HeartPanel(null, true).gameObject;

        s.home = Make<HomeUIManager>("Home", root("Canvas"));
        Transform h = s.home.transform;
        s.home.Coin = Make<Text>("Coin", h);
        s.home.armoryButton = Make<Button>("Armory", h);
        Make<Text>("Label", s.home.armoryButton.transform);
        Make<Text>("Label", Child("FB", h).transform);
        s.home.Setting = Child("Settings", h, false);
        s.home.Share = Child("Share", h, false);
        s.home.Shop = Child("Shop", h, false);
        s.home.Cow = Child("Cow", h);
        s.home.CreditsPanel = Child("Credits", h, false);
        s.home.wofTime = Make<Text>("WofTime", h);
        s.home.WOFButton = Make<RawImage>("WofButton", h);
        s.hearts = HeartPanel(h, false);

        s.settings = s.home.Setting.AddComponent<SettingsScreen>();
        Set(s.settings, "soundOff", Child("SoundOff", s.home.Setting.transform, false));
        Set(s.settings, "musicOff", Child("MusicOff", s.home.Setting.transform, false));

        s.home.WOF = Child("WOF", h, false);
        s.wheel = s.home.WOFRotationController = Make<SampleRotation>("Wheel", s.home.WOF.transform);
        s.wheel.numberOfRotations = 4;
        s.wheel.startSpan = 0.5f;
        s.wheel.middleSpan = 0.4f;
        s.wheel.deacclerationValue = 0.1f;
        s.wheel.StartEase = Ease.InQuad;
        s.wheel.EndEase = Ease.OutQuad;
        s.wheel.Slots = Enumerable.Range(0, 8).Select(i => (Graphic)Make<Image>("Slot" + i, s.wheel.transform)).ToArray();
        s.prizes = new[] { "Coin300", "Coin500", "Coin700", "Coin1000", "CoinAndLife", "Cat1Gun", "Cat2Gun", "Cat3Gun", "Cat4Gun", "Cat5Gun", "Life", "Jackpot" }
            .Select(n => Sprite(n)).ToArray();
        foreach (Sprite p in s.prizes) typeof(SampleRotation).GetField(p.name).SetValue(s.wheel, p);
        s.wheel.mAnim = s.wheel.gameObject.AddComponent<Animator>();
        s.wheel.ResultPanel = Fade("Result", s.home.WOF.transform);
        s.wheel.ResultPanel.GetComponent<CanvasGroup>().blocksRaycasts = false;
        s.wheel.ResultImage = Fade("ResultImage", s.wheel.ResultPanel.transform);
        s.wheel.ResultImage.gameObject.AddComponent<Image>();

        foreach (GameObject go in roots) go.SetActive(true);
        return s;
    }

    /// <summary>Five hearts; as a prefab (no scene) or in the scene under parent.</summary>
    public static LifeUIView HeartPanel(Transform parent, bool prefab)
    {
        GameObject go = prefab ? EngineHost.CreatePrefab("HeartPanel") : Child("HeartPanel", parent);
        go.AddComponent<RectTransform>();
        LifeUIView view = go.AddComponent<LifeUIView>();
        view.Hearts = Enumerable.Range(0, 5).Select(i => Make<Image>("Heart" + i, go.transform)).ToArray();
        view.TimerText = Make<Text>("Timer", go.transform);
        return view;
    }

    public static void Set(object target, string field, object value)
    {
        target.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public)
            .SetValue(target, value);
    }

    public AudioSource Music { get { return audio.getAudioSourceFromClip(audio.FarmClip)[0].GetComponent<AudioSource>(); } }

    public static int Playing(AudioClip clip)
    {
        return UnityEngine.Object.FindObjectsOfType<AudioSource>().Count(a => a.clip == clip && a.isPlaying);
    }
}

public class J4HomeScreenTests : World
{
    [Fact]
    public void HomeButtonsOpenSettingsAndMapSwitchMusicAndSoundAndPlayLoadsTheFarm()
    {
        HomeScene s = HomeScene.Build();
        UIscript_1 ui = HomeScene.Make<UIscript_1>("UI");
        ui.MapScreen = HomeScene.Child("Map", null, false);
        EngineHost.Step(0.02f);
        Assert.Equal("300", s.home.Coin.text);
        Assert.True(s.Music.isPlaying);

        Assert.True(EngineHost.Click(HomeScene.ButtonTo(s.home.OnSettingsPressed)));
        Assert.True(s.home.Setting.activeSelf);
        Button music = HomeScene.ButtonTo(s.settings.ToggleMusic, s.home.Setting.transform);
        Button sound = HomeScene.ButtonTo(s.settings.ToggleSound, s.home.Setting.transform);
        sound.gameObject.AddComponent<DOTweenAnimation>();
        sound.gameObject.AddComponent<UIButtonEffect>();
        EngineHost.Step(0.02f);

        EngineHost.Click(music);
        Assert.Equal(0, PlayerPrefs.GetInt("Music"));
        Assert.False(s.Music.isPlaying);
        EngineHost.Click(music);
        Assert.Equal(1, PlayerPrefs.GetInt("Music"));
        Assert.True(s.Music.isPlaying);
        Assert.Equal(2, HomeScene.Playing(s.audio.ButtonClick));
        EngineHost.Advance(1f);

        EngineHost.Click(sound);
        Assert.Equal(0, PlayerPrefs.GetInt("Sound"));
        Assert.Equal(0, HomeScene.Playing(s.audio.ButtonClick));
        EngineHost.Click(sound);
        Assert.Equal(1, PlayerPrefs.GetInt("Sound"));
        Assert.Equal(1, HomeScene.Playing(s.audio.ButtonClick));

        Assert.True(EngineHost.Click(HomeScene.ButtonTo(ui.Mapscreen)));
        Assert.True(ui.MapScreen.activeSelf);

        PenUnlockingManager.instance.penLevel = 3;
        Assert.True(EngineHost.Click(HomeScene.ButtonTo(s.home.OnPlayPressed)));
        Assert.True(EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == "Farm", 5f));
        Assert.Equal(3, PenUnlockingManager.instance.currentPen);
        Assert.True(s.home == null);
    }

    [Fact]
    public void PlayIsRefusedWithNoLivesLeft()
    {
        HomeScene s = HomeScene.Build();
        EngineHost.Step(0.02f);
        s.lives.currentPlayerLives = 0;
        s.home.OnPlayPressed();
        EngineHost.Advance(2f);
        Assert.Equal("You are out of lives!", s.loader.PopupMessage.text);
        Assert.Equal("Splash", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void BackClosesSettingsThenShareThenShopThenAsksToQuit()
    {
        HomeScene s = HomeScene.Build();
        EngineHost.Step(0.02f);
        s.home.Setting.SetActive(true);
        s.home.Share.SetActive(true);
        s.home.Shop.SetActive(true);
        foreach (GameObject panel in new[] { s.home.Setting, s.home.Share, s.home.Shop })
        {
            EngineHost.PressKey(KeyCode.Escape);
            EngineHost.Step(0.02f);
            EngineHost.ReleaseKey(KeyCode.Escape);
            Assert.False(panel.activeSelf);
            Assert.False(s.loader.DoubleOption.activeInHierarchy);
        }
        EngineHost.PressKey(KeyCode.Escape);
        EngineHost.Step(0.02f);
        Assert.Equal("Do you really want to quit?", s.loader.PopupMessage.text);
        Assert.Equal("Yes", s.loader.OkPopup.text);
        Assert.False(EngineHost.QuitRequested);
        s.loader.OnOkPressed();
        Assert.True(EngineHost.QuitRequested);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void ArmoryOpensTheWeaponSceneOnlyAfterTheWeaponTutorial(bool tutorialDone)
    {
        if (tutorialDone) PlayerPrefs.SetString("WeaponTutorial", "yes");
        HomeScene s = HomeScene.Build();
        s.home.armoryButton.onClick.AddListener(s.home.OnWeaponSelectionPressed);
        EngineHost.Advance(0.5f);
        Assert.Equal(tutorialDone ? 1f : 0.5f, s.home.armoryButton.GetComponentInChildren<Text>().canvasRenderer.GetAlpha());
        EngineHost.Click(s.home.armoryButton);
        EngineHost.Advance(2f);
        Assert.Equal(tutorialDone ? "Main" : "Splash", SceneManager.GetActiveScene().name);
        Assert.Equal(tutorialDone, HomeUIManager.isWeaponsLoadedFromHomeScreen);
    }

    [Fact]
    public void ButtonEffectPressesDownAndBackUp()
    {
        GameObject go = new GameObject("Button");
        go.SetActive(false);
        go.AddComponent<UIButtonEffect>();
        DOTweenAnimation press = go.GetComponent<DOTweenAnimation>();
        press.animationType = DOTweenAnimation.AnimationType.Scale;
        press.endValueV3 = new Vector3(0.8f, 0.8f, 0.8f);
        press.duration = 0.1f;
        press.autoPlay = false;
        go.SetActive(true);
        EngineHost.Step(0.02f);

        EngineHost.PointerDown(go);
        EngineHost.Advance(0.2f);
        Assert.Equal(0.8f, go.transform.localScale.x, 3);
        EngineHost.PointerUp(go);
        EngineHost.Advance(0.2f);
        Assert.Equal(1f, go.transform.localScale.x, 3);
    }

    [Theory]
    [InlineData(1920, 1080, 1f)]
    [InlineData(2340, 1080, 1.21875f)]
    [InlineData(1440, 1080, 0.75f)]
    public void ScalerDividesTheFlaggedAxesByTheAspectAgainst1920x1080(int width, int height, float aspect)
    {
        EngineHost.SetScreenSize(width, height);
        GameObject go = new GameObject("Scaled");
        go.SetActive(false);
        UIScaler scaler = go.AddComponent<UIScaler>();
        HomeScene.Set(scaler, "shouldScaleX", true);
        go.transform.localScale = new Vector3(2f, 2f, 2f);
        go.SetActive(true);
        Assert.Equal(2f / aspect, go.transform.localScale.x, 4);
        Assert.Equal(2f, go.transform.localScale.y);
    }

    [Fact]
    public void LayoutHelpersPlaceAndEnableTheirParts()
    {
        GameObject accordion = new GameObject("Accordion");
        accordion.AddComponent<UnityEngine.UI.Extensions.Accordion>();
        Assert.NotNull(accordion.GetComponent<VerticalLayoutGroup>());
        Assert.NotNull(accordion.GetComponent<ContentSizeFitter>());
        Assert.NotNull(accordion.GetComponent<ToggleGroup>());

        GameObject rig = new GameObject("Rig");
        rig.SetActive(false);
        GameObject stick = HomeScene.Child("Stick", rig.transform, false);
        rig.AddComponent<UnityStandardAssets.CrossPlatformInput.FarmMode.MobileControlRig>();
        rig.SetActive(true);
        EngineHost.Step(0.02f);
        Assert.True(stick.activeSelf);
        Assert.NotNull(UnityEngine.Object.FindObjectOfType<UnityEngine.EventSystems.EventSystem>());

        Camera cam = HomeScene.Make<Camera>("UI Camera");
        cam.orthographic = true;
        GameObject corner = new GameObject("Corner");
        corner.SetActive(false);
        FixUIPosition fix = corner.AddComponent<FixUIPosition>();
        HomeScene.Set(fix, "uiCamera", cam);
        HomeScene.Set(fix, "x", 1f);
        corner.transform.position = new Vector3(0f, 0f, 7f);
        corner.SetActive(true);
        Assert.Equal(new Vector3(5f * 1080f / 1920f, -5f, 7f).ToString(), corner.transform.position.ToString());

        Animator animator = new GameObject("Anim").AddComponent<Animator>();
        animator.gameObject.AddComponent<ResetAnimator>();
        animator.speed = 0f;
        EngineHost.FireAnimationEvent(animator.gameObject, "Reset");
        Assert.Equal(1f, animator.speed);
    }
}

public class J6LivesTests : World
{
    static float[] Fill(LifeUIView view) { return view.Hearts.Select(h => h.fillAmount).ToArray(); }

    [Fact]
    public void ALostLifeRefillsAfterTwentySecondsEvenWhilePaused()
    {
        HomeScene s = HomeScene.Build();
        s.lives.currentLifeUIPanel = s.hearts;
        EngineHost.Step(0.02f);
        Assert.Equal(new[] { 1f, 1f, 1f, 1f, 1f }, Fill(s.hearts));

        s.lives.DecreaseLife();
        Assert.Equal(4, s.lives.currentPlayerLives);
        Assert.Equal(new[] { 1f, 1f, 1f, 1f, 0f }, Fill(s.hearts));

        // The clock starts within a second of 0: the save time has whole seconds.
        Time.timeScale = 0f;
        EngineHost.Advance(9f);
        Assert.InRange(s.hearts.Hearts[4].fillAmount, 0.45f, 0.5f);
        Assert.Matches("^00:1[01]$", s.lives.getRemainingTime());
        EngineHost.Advance(9.9f);
        Assert.Equal(4, s.lives.currentPlayerLives);
        EngineHost.Advance(1.2f);
        Assert.Equal(5, s.lives.currentPlayerLives);
        Assert.Equal(1, HomeScene.Playing(s.audio.HeartRevive));
        Assert.False(s.lives.isTimerAvailable());

        s.lives.DecreaseLife();
        EngineHost.Advance(5f);
        s.lives.OnApplicationPause(true);
        Assert.Equal(4, PlayerPrefs.GetInt("lifecount"));
        Assert.Equal(5f, PlayerPrefs.GetFloat("elapseTime"), 1);
    }

    [Theory]
    [InlineData(2, 5f, 47, 4, 12f)]
    [InlineData(4, 0f, 105, 5, 5f)]
    [InlineData(3, 10f, 0, 3, 10f)]
    public void TheTimeTheGameWasClosedIsCredited(int saved, float elapsed, int closedSeconds, int lives, float progress)
    {
        PlayerPrefs.SetInt("lifecount", saved);
        PlayerPrefs.SetFloat("elapseTime", elapsed);
        PlayerPrefs.SetString("savetime", DateTime.Now.AddSeconds(-closedSeconds).ToString());
        HomeScene s = HomeScene.Build();
        EngineHost.Step(0.02f);
        Assert.Equal(lives, s.lives.currentPlayerLives);
        Assert.InRange(s.lives.getRemainingTimeFraction() * 20f, progress, progress + 3f);
    }

    [Fact]
    public void ALifeLostBeforeThePanelIsLinkedEmptiesItsHeart()
    {
        PlayerPrefs.SetInt("lifecount", 3);
        HomeScene s = HomeScene.Build();
        EngineHost.Advance(10f);
        Assert.Equal(new[] { 1f, 1f, 1f, 0.5f, 0f }, Fill(s.hearts).Select(f => (float)Math.Round(f, 1)));

        s.lives.DecreaseLife();
        EngineHost.Step(0.02f);
        Assert.Same(s.hearts, s.lives.currentLifeUIPanel);
        Assert.Equal(new[] { 1f, 1f, 0.5f, 0f, 0f }, Fill(s.hearts).Select(f => (float)Math.Round(f, 1)));
    }

    [Theory]
    [InlineData("Farm", true)]
    [InlineData("Pen_Mission4", true)]
    [InlineData("Pen_Mission_Tutorial", false)]
    [InlineData("Main", false)]
    public void PlayScenesGetTheHeartPanel(string scene, bool shown)
    {
        PlayerPrefs.SetInt("lifecount", 2);
        HomeScene s = HomeScene.Build();
        EngineHost.Step(0.02f);
        SceneManager.LoadScene(scene);
        EngineHost.Advance(0.1f);
        Assert.Equal(shown, s.lives.currentLifeUIPanel != null);
        if (!shown) return;
        GameObject panel = s.lives.currentLifeUIPanel.gameObject;
        Assert.Equal("MobileSingleStickControl", panel.transform.parent.name);
        Assert.Equal(new Vector2(-276.9f, -50f).ToString(), panel.GetComponent<RectTransform>().anchoredPosition.ToString());
        Assert.Equal(new[] { 1f, 1f, 0f, 0f, 0f }, Fill(s.lives.currentLifeUIPanel).Select(f => f < 0.2f ? 0f : f));
    }

    [Fact]
    public void HeartsSayFullOrSellALifeFor900Coins()
    {
        HomeScene s = HomeScene.Build();
        EngineHost.Step(0.02f);
        s.hearts.OnHeartspressed();
        Assert.Equal("Full of life!!", s.lives.PopupMessage.text);
        Assert.True(s.lives.SingleOption.activeSelf);
        Assert.Equal(0f, Time.timeScale);
        s.lives.OnOkPressed();
        EngineHost.Advance(0.5f);
        Assert.False(s.lives.Popup.gameObject.activeInHierarchy);

        s.lives.DecreaseLife();
        PlayerPrefs.SetInt("Coin", 500);
        s.home.UpdateCoins();
        s.hearts.OnHeartspressed();
        Assert.True(s.lives.DoubleOption.activeSelf);
        EngineHost.Advance(5f);
        Assert.Matches("^Next life in 00:1[45]\nDo you want to buy a life in 900 coins\\?$", s.lives.PopupMessage.text);
        s.lives.OnOkPressed();
        EngineHost.Advance(0.5f);
        Assert.Equal("Insufficient Coins", s.loader.PopupMessage.text);
        Assert.Equal(4, s.lives.currentPlayerLives);
        s.loader.OnOkPressed();

        PlayerPrefs.SetInt("Coin", 1000);
        s.home.UpdateCoins();
        s.hearts.OnHeartspressed();
        s.lives.OnOkPressed();
        Assert.Equal(5, s.lives.currentPlayerLives);
        Assert.Equal(100, PlayerPrefs.GetInt("Coin"));
        Assert.Equal("100", s.home.Coin.text);
        Assert.Equal(1f, Time.timeScale);
    }
}

public class J7WheelTests : World
{
    static void Equip(params int[] guns)
    {
        WeaponsStatus saved = new WeaponsStatus();
        saved.weaponsEquipped = guns;
        PlayerPrefs.SetString("WeaponStatus", JsonUtility.ToJson(saved));
        WeaponsStatus.initWeaponStatusClass();
    }

    static string[] Shown(HomeScene s) { return s.wheel.Slots.Select(g => g.GetComponent<Image>().sprite.name).ToArray(); }

    /// <summary>Claims the target slot's prize and checks what it paid against what it shows.</summary>
    static void ClaimAndCheck(HomeScene s)
    {
        string prize = Shown(s)[s.wheel.targetSlot];
        int coins = PlayerData.instance.currentData["Coin"], lives = s.lives.currentPlayerLives;
        int[] equipped = WeaponsStatus.getInstance().weaponsEquipped;
        s.wheel.OnClaimPressed();
        int[] ammo = { 80, 70, 40, 30, 20 };
        int coinPrize = prize == "Jackpot" || prize == "Coin1000" ? 1000 : prize == "CoinAndLife" ? 500 : prize.StartsWith("Coin") ? int.Parse(prize.Substring(4)) : 0;
        Assert.Equal(coins + coinPrize, PlayerPrefs.GetInt("Coin"));
        Assert.Equal(PlayerPrefs.GetInt("Coin").ToString(), s.home.Coin.text);
        Assert.Equal(lives + (prize.Contains("Life") || prize == "Jackpot" ? 1 : 0), s.lives.currentPlayerLives);
        if (prize.StartsWith("Cat"))
        {
            int category = prize[3] - '1';
            Assert.Equal(ammo[category], WeaponsStatus.getInstance().GetAmmo(equipped[category]));
        }
    }

    [Fact]
    public void TheWheelSpinsToItsTargetSlotAndPaysItsPrize()
    {
        Equip(2, 7, -1, -1, -1);
        PlayerPrefs.SetInt("lifecount", 3);
        HomeScene s = HomeScene.Build(wofAvailable: true);
        EngineHost.Step(0.02f);
        Assert.Equal(Color.white, s.home.WOFButton.color);

        Assert.True(EngineHost.Click(HomeScene.ButtonTo(s.home.OpenWOF)));
        Assert.True(EngineHost.RunUntil(() => s.home.WOF.activeSelf, 2f));
        Assert.False(s.home.Cow.activeSelf);
        Assert.Equal(new[] { "Cat1Gun", "Cat2Gun", "Coin300", "Coin500", "Coin700", "CoinAndLife", "Jackpot", "Life" }, Shown(s).OrderBy(n => n));

        Assert.True(EngineHost.Click(HomeScene.ButtonTo(s.wheel.StartRotation, s.wheel.transform)));
        Assert.Equal(1, HomeScene.Playing(s.audio.WheelRotate));
        Assert.Equal(0, WOFController.instance.isWofAvailable);
        Assert.Equal(Color.gray, s.home.WOFButton.color);
        Assert.True(EngineHost.RunUntil(() => s.wheel.ResultPanel.GetComponent<CanvasGroup>().blocksRaycasts, 10f));
        Assert.InRange(Time.time, 0.5f + 3 * 0.4f, 5f);
        Assert.Equal((s.wheel.targetSlot - 2) * 45f, s.wheel.transform.localEulerAngles.z, 1);
        Assert.Same(s.wheel.Slots[s.wheel.targetSlot].GetComponent<Image>().sprite, s.wheel.ResultImage.GetComponent<Image>().sprite);

        ClaimAndCheck(s);
        Assert.True(EngineHost.RunUntil(() => !s.home.WOF.activeSelf, 2f));
        Assert.True(s.home.Cow.activeSelf);
    }

    [Theory]
    [InlineData(new[] { 2, 7, 12, 17, 22 })]
    [InlineData(new[] { -1, -1, -1, -1, -1 })]
    public void EverySlotPaysWhatItShowsAndTheJackpotIsNeverTheTarget(int[] equipped)
    {
        Equip(equipped);
        PlayerPrefs.SetInt("lifecount", 2);
        HomeScene s = HomeScene.Build(wofAvailable: true);
        EngineHost.Step(0.02f);
        s.wheel.UpdateValues();
        string[] kinds = Shown(s).Distinct().Where(n => n != "Jackpot").ToArray();
        Assert.Equal(8, Shown(s).Length);
        foreach (string kind in kinds)
        {
            for (int tries = 0; Shown(s)[s.wheel.targetSlot] != kind; tries++)
            {
                Assert.True(tries < 500, kind);
                s.wheel.UpdateValues();
                Assert.InRange(s.wheel.targetSlot, 2, 7);
                Assert.NotEqual("Jackpot", Shown(s)[s.wheel.targetSlot]);
            }
            ClaimAndCheck(s);
        }
    }

    [Fact]
    public void ASpinIsRefusedWhileTurningAndUntilTheWheelComesBack()
    {
        HomeScene s = HomeScene.Build(wofAvailable: true);
        WOFController.instance.wofGenerationTime = 10f;
        s.home.OpenWOF();
        EngineHost.Advance(1f);
        s.wheel.StartRotation();
        EngineHost.Step(0.02f);
        s.wheel.StartRotation();
        Assert.Equal("Already rotating!", s.loader.PopupMessage.text);
        s.loader.OnOkPressed();
        Assert.True(EngineHost.RunUntil(() => s.wheel.ResultPanel.GetComponent<CanvasGroup>().blocksRaycasts, 10f));
        s.wheel.OnClaimPressed();
        Assert.True(EngineHost.RunUntil(() => !s.home.WOF.activeSelf, 2f));

        s.home.OpenWOF();
        EngineHost.Advance(1f);
        Assert.False(s.home.WOF.activeSelf);
        s.wheel.StartRotation();
        Assert.Equal("Please come back tomorrow!", s.loader.PopupMessage.text);
        s.loader.OnOkPressed();
        Assert.Equal(Color.gray, s.home.WOFButton.color);
        Assert.Matches("^00:00:0[4-7]$", s.home.wofTime.text);
        Assert.True(EngineHost.RunUntil(() => WOFController.instance.isWofAvailable == 1, 8f));
        EngineHost.Step(0.02f);
        Assert.Equal(Color.white, s.home.WOFButton.color);
    }

    [Fact]
    public void BlinkTogglesTheImageEveryHalfSecond()
    {
        Image image = HomeScene.Make<Image>("Blink");
        image.gameObject.AddComponent<WOFBlink>();
        EngineHost.Advance(0.46f);
        Assert.True(image.enabled);
        EngineHost.Advance(0.06f);
        Assert.False(image.enabled);
        EngineHost.Advance(0.5f);
        Assert.True(image.enabled);
    }

    [Theory]
    [InlineData(4, 10f, 0)]
    [InlineData(4, 100f, 1)]
    [InlineData(4, 350f, 3)]
    [InlineData(7, 359f, 6)]
    public void RadialMenuHighlightsTheSliceUnderThePointer(int items, float degrees, int item)
    {
        GameObject go = new GameObject("Menu");
        go.SetActive(false);
        CircularMotion menu = go.AddComponent<CircularMotion>();
        for (int i = 0; i < items; i++)
            menu.buttons.Add(new MenuButton { name = "B" + i, SceneImage = HomeScene.Make<Image>("B" + i) });
        go.SetActive(true);
        double a = degrees * Math.PI / 180.0;
        EngineHost.MoveMouse(new Vector2(Screen.width * (0.5f + 0.25f * (float)Math.Sin(a)), Screen.height * (0.5f + 0.25f * (float)Math.Cos(a))));
        EngineHost.Step(0.02f);
        Assert.Equal(item, menu.CurrentItem);
        // The highlight moves only when the slice changes; slice 0 is where it starts.
        Assert.Equal(item == 0 ? Color.white : menu.buttons[item].HighlightColor, menu.buttons[item].SceneImage.color);
        Assert.Equal(item == 0 ? items : items - 1, menu.buttons.Count(b => b.SceneImage.color.Equals(Color.white)));
        EngineHost.PressMouse(0);
        EngineHost.Step(0.02f);
        Assert.Equal(menu.buttons[item].PressColor, menu.buttons[item].SceneImage.color);
    }
}

public class J8MapTests : World
{
    /// <summary>The map's pen panel, with the pictures its Resources folder holds.</summary>
    static MapScenePanel Panel()
    {
        for (int i = 1; i <= 20; i++)
            foreach (string kind in new[] { "Friend/friend", "Enemy/enemy" })
            {
                Texture2D t = new Texture2D(64, 64);
                t.name = kind.Split('/')[1] + i;
                EngineHost.RegisterResource("Panel/" + kind + i, t);
            }
        GameObject go = new GameObject("PenPanel");
        go.SetActive(false);
        MapScenePanel p = go.AddComponent<MapScenePanel>();
        p.friendly = HomeScene.Make<Image>("Friend", go.transform);
        p.enemyly = HomeScene.Make<Image>("Enemy", go.transform);
        p.reward = HomeScene.Make<Text>("Reward", go.transform);
        p.FbName = HomeScene.Make<Text>("FbName", go.transform);
        p.BestTime = HomeScene.Make<Text>("BestTime", go.transform);
        p.PenName = HomeScene.Make<Text>("PenName", go.transform);
        p.EnemyCount = HomeScene.Make<Text>("EnemyCount", go.transform);
        p.FB_Butt = HomeScene.Make<Button>("FB", go.transform).gameObject;
        p.Play_Butt = HomeScene.ButtonTo(p.Play, go.transform).gameObject;
        p.Play_Butt_2 = HomeScene.ButtonTo(p.Play, go.transform).gameObject;
        go.SetActive(true);
        return p;
    }

    static string[] Shown(MapScenePanel p)
    {
        return new[] { p.friendly.sprite.texture.name, p.enemyly.sprite.texture.name, p.PenName.text, p.reward.text, p.EnemyCount.text, p.BestTime.text };
    }

    [Fact]
    public void APenPickedOnTheMapShowsItsStatsAndPlayStartsIt()
    {
        PenUnlockingManager.instance.penLevel = 3;
        PlayerPrefs.SetInt("BestScore3", 38);
        HomeScene s = HomeScene.Build();
        MapScenePanel panel = Panel();
        EngineHost.Step(0.02f);

        Assert.True(EngineHost.Click(HomeScene.ButtonTo(() => panel.calc(2))));
        Assert.Equal(new[] { "friend3", "enemy3", "Pen : 3", "1500", "No. of Enemies: 7", "Best Time: 38s" }, Shown(panel));
        Assert.False(panel.Play_Butt_2.activeSelf);
        Assert.True(EngineHost.Click(panel.Play_Butt.GetComponent<Button>()));
        Assert.True(EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == "Farm", 5f));
        Assert.Equal(2, PenUnlockingManager.instance.currentPen);
        Assert.Equal(2, PlayerPrefs.GetInt("PenValue"));
    }

    [Theory]
    [InlineData(5, false, "friend6", "Pen : 6", "3000", "No. of Enemies: 10", "Best Time: 0s")]
    [InlineData(23, false, "friend4", "Pen : 24", "12000", "No. of Enemies: 28", "Best Time: 7s")]
    [InlineData(0, true, "friend1", "Pen : 1", "500", "No. of Enemies: 5", "Best Time: 0s")]
    public void PensPastTheLevelAreLockedAndPicturesWrapAtTwenty(int pen, bool unlocked, string friend, string name, string reward, string enemies, string best)
    {
        PenUnlockingManager.instance.penLevel = 3;
        PlayerPrefs.SetInt("BestScore24", 7);
        HomeScene s = HomeScene.Build();
        MapScenePanel panel = Panel();
        EngineHost.Step(0.02f);
        panel.calc(pen);
        Assert.Equal(new[] { friend, friend.Replace("friend", "enemy"), name, reward, enemies, best }, Shown(panel));
        Assert.Equal(unlocked, panel.Play_Butt.GetComponent<Button>().interactable);
        Assert.Equal(unlocked, panel.Play_Butt_2.GetComponent<Button>().interactable);
        EngineHost.Click(panel.Play_Butt.GetComponent<Button>());
        EngineHost.Advance(2f);
        Assert.Equal(unlocked ? "Farm" : "Splash", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void SigningInOnTheMapSwapsThePlayButtons()
    {
        HomeScene s = HomeScene.Build();
        MapScenePanel panel = Panel();
        EngineHost.Step(0.02f);
        Assert.True(panel.FB_Butt.activeSelf && panel.Play_Butt.activeSelf && !panel.Play_Butt_2.activeSelf);
        Environment.SetEnvironmentVariable("FB_USER_ID", "1001");
        Environment.SetEnvironmentVariable("FB_USER_NAME", "Ada Lovelace");
        try
        {
            panel.Login();
            EngineHost.Advance(0.1f);
        }
        finally
        {
            Environment.SetEnvironmentVariable("FB_USER_ID", null);
            Environment.SetEnvironmentVariable("FB_USER_NAME", null);
        }
        Assert.Equal("Hello Ada", panel.FbName.text);
        Assert.True(!panel.FB_Butt.activeSelf && !panel.Play_Butt.activeSelf && panel.Play_Butt_2.activeSelf);
    }

    [Fact]
    public void PinchZoomStaysBetweenThreeAndFive()
    {
        EngineHost.SetScreenSize(1920, 1080);
        Camera cam = HomeScene.Make<Camera>("UI Camera");
        cam.orthographic = true;
        cam.transform.position = new Vector3(0f, 0f, -10f);
        ScrollRect scroll = HomeScene.Make<ScrollRect>("Scroll");
        GameObject map = new GameObject("MapContent");
        map.SetActive(false);
        map.transform.SetParent(scroll.transform, false);
        map.AddComponent<RectTransform>();
        map.transform.localScale = new Vector3(3f, 3f, 3f);
        ZoomAtPoint zoomer = map.AddComponent<ZoomAtPoint>();
        zoomer.UICamera = cam;
        zoomer.Smoothness = 10f;
        map.SetActive(true);
        EngineHost.Step(0.02f);

        foreach (float spread in new[] { 40f, -40f })
        {
            float left = spread > 0 ? 900f : 300f, right = spread > 0 ? 1020f : 1620f;
            EngineHost.TouchDown(0, new Vector2(left, 540f));
            EngineHost.TouchDown(1, new Vector2(right, 540f));
            EngineHost.Step(0.02f);
            Assert.False(scroll.enabled);
            Assert.Equal("Pivot", map.transform.parent.name);
            for (int i = 1; i <= 12; i++)
            {
                EngineHost.TouchMove(0, new Vector2(left - i * spread, 540f));
                EngineHost.TouchMove(1, new Vector2(right + i * spread, 540f));
                EngineHost.Step(0.02f);
                float zoom = map.transform.parent.localScale.x;
                Assert.InRange(zoom, 3f, 5f);
            }
            EngineHost.Advance(3f);
            Assert.Equal(spread > 0 ? 5f : 3f, map.transform.parent.localScale.x, 2);
            EngineHost.TouchUp(0);
            EngineHost.Step(0.02f);
            Assert.Same(scroll.transform, map.transform.parent);
            Assert.Equal(spread > 0 ? 5f : 3f, map.transform.localScale.x, 2);
            EngineHost.Step(0.02f);
            Assert.True(scroll.enabled);
            EngineHost.TouchUp(1);
            EngineHost.Step(0.02f);
        }
        Assert.Null(GameObject.Find("Pivot"));
    }

    [Fact]
    public void TheMapScrollsWithinItsLimitsUnlessAPanelIsOpen()
    {
        GameObject panel = new GameObject("Panel");
        panel.SetActive(false);
        HomeScene.Make<ButPress>("ButPress").Panel = panel;
        GameObject plain = new GameObject("Plain");
        GameObject go = new GameObject("Scroller");
        go.SetActive(false);
        scrollNew scroller = go.AddComponent<scrollNew>();
        scroller.Plain = plain;
        scroller.upLimit = -10f;
        scroller.downLimit = 10f;
        go.SetActive(true);

        EngineHost.TouchDown(0, new Vector2(500f, 500f));
        for (int i = 1; i <= 10; i++)
        {
            EngineHost.TouchMove(0, new Vector2(500f, 500f + 5f * i));
            EngineHost.Step(0.02f);
        }
        float moved = plain.transform.position.x;
        Assert.InRange(moved, 0.5f, 10f);
        for (int i = 1; i <= 100; i++)
        {
            EngineHost.TouchMove(0, new Vector2(500f, 550f + 30f * i));
            EngineHost.Step(0.02f);
        }
        Assert.Equal(10f, plain.transform.position.x);

        panel.SetActive(true);
        for (int i = 1; i <= 10; i++)
        {
            EngineHost.TouchMove(0, new Vector2(500f, 3550f - 30f * i));
            EngineHost.Step(0.02f);
        }
        Assert.Equal(10f, plain.transform.position.x);
    }

    [Fact]
    public void MapPiecesPressTheirButtonsAndHandOutTheirPictures()
    {
        GameObject pen = new GameObject("Pen");
        pen.SetActive(false);
        DOTweenAnimation press = pen.AddComponent<DOTweenAnimation>();
        press.animationType = DOTweenAnimation.AnimationType.Scale;
        press.endValueV3 = new Vector3(1.2f, 1.2f, 1.2f);
        press.duration = 0.1f;
        press.autoPlay = false;
        PenButton button = pen.AddComponent<PenButton>();
        pen.SetActive(true);
        EngineHost.Step(0.02f);
        button.OnButtonDown();
        EngineHost.Advance(0.2f);
        Assert.Equal(1.2f, pen.transform.localScale.x, 3);
        button.OnButtonUp();
        EngineHost.Advance(0.2f);
        Assert.Equal(1f, pen.transform.localScale.x, 3);

        mapViewContent content = HomeScene.Make<mapViewContent>("Content");
        content.LockedPenImages = new[] { HomeScene.Sprite("locked1"), HomeScene.Sprite("locked2") };
        content.CurrentPenImages = new[] { HomeScene.Sprite("current1") };
        content.CompletedPens = new[] { HomeScene.Sprite("done1") };
        Assert.Same(content, mapViewContent.instance);
        Assert.Equal("locked2", content.getLockedPenImage(2).name);
        Assert.Equal("current1", content.getCurrentPenImage(1).name);
        Assert.Equal("done1", content.getCompletedPenImage(1).name);

        for (int i = 0; i < 3; i++) new GameObject("Tile" + i).tag = "map";
        new GameObject("Hidden") { tag = "map" }.SetActive(false);
        objPooling pool = HomeScene.Make<objPooling>("Pool");
        EngineHost.Step(0.02f);
        Assert.Equal(3, pool.mapNum.Count);
    }
}
