// Issue 5: the home screen and settings (J4), lives (J6), the wheel of fortune (J7), the map and pen
// select (J8). Tests build what the home scene ("Splash") holds, wired as its author would, and
// drive it through EngineHost.
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static HomeScene;

/// <summary>The home scene: each part a root object, built inactive, wired, then woken together.</summary>
class HomeScene
{
    /// <summary>
    /// Handles to the parts Build wires, so each test reaches them directly instead of searching
    /// the scene.
    /// </summary>
    public SceneLoader loader;
    public AudioController audio;
    public LifeManager lives;
    public HomeUIManager home;
    public SettingsScreen settings;
    public SampleRotation wheel;
    public LifeUIView hearts;

    public static T Make<T>(string name, Transform parent = null) where T : Component
    {
        // The new object is given T only when GetComponent finds none, so asking for a component
        // the object already carries returns that one.
        GameObject go = Child(name, parent);
        return go.GetComponent<T>() ?? go.AddComponent<T>();
    }

    /// <summary>
    /// SetParent with worldPositionStays false keeps the child's local values; a null parent leaves
    /// it a scene root. Passing active false lets a test set fields before Unity runs the object's
    /// Awake and OnEnable.
    /// </summary>
    public static GameObject Child(string name, Transform parent, bool active = true)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent, false);
        go.SetActive(active);
        return go;
    }


    /// <summary>A tween that fades its canvas group in when played forward.</summary>
    public static DOTweenAnimation Fade(string name, Transform parent, float duration = 0.3f)
    {
        // The group starts fully transparent and autoPlay is off, so it shows only once the code
        // under test plays the tween forward to alpha 1.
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
        // Wrapping a method as a click listener lets EngineHost.Click drive it the way a tap on a
        // real button would.
        Button b = Make<Button>("Button", parent);
        b.onClick.AddListener(action);
        return b;
    }

    /// <summary>
    /// One frame of 0.02 seconds.
    /// </summary>
    public static void Step() { EngineHost.Step(0.02f); }

    public static int Playing(AudioClip clip)
    {
        // Counts sources across the whole scene that are playing this clip right now. Two
        // overlapping plays of the same clip count as 2.
        return UnityEngine.Object.FindObjectsOfType<AudioSource>().Count(a => a.clip == clip && a.isPlaying);
    }

    /// <summary>The popup parts SceneLoader and LifeManager both have, under the same names.</summary>
    static void Popup(MonoBehaviour owner)
    {
        // The Popup tween sits one level down, under PopupRoot, with its own shorter 0.2 second
        // fade; the scale tween sits directly on the owner.
        DOTweenAnimation popup = Fade("Popup", Child("PopupRoot", owner.transform).transform, 0.2f);
        // The popup starts hidden, so a test can check activeInHierarchy to see whether the owner
        // has opened it.
        popup.gameObject.SetActive(false);
        World.Set(owner, "Popup", popup);
        World.Set(owner, "popupScaleAnimation", Fade("PopupScale", owner.transform));
        // Both option groups are children of the popup, so hiding the popup also hides whichever
        // of them is showing.
        World.Set(owner, "SingleOption", Child("Single", popup.transform));
        World.Set(owner, "DoubleOption", Child("Double", popup.transform));
        foreach (string text in new[] { "PopupMessage", "OkPopup", "CancelButtonText", "OkSingleText" })
            World.Set(owner, text, Make<Text>(text, popup.transform));
    }

    /// <summary>Five hearts; a prefab (in no scene) or a panel of the scene.</summary>
    public static LifeUIView HeartPanel(Transform parent, bool prefab)
    {
        // CreatePrefab gives an object in no scene, which the life manager copies into play
        // scenes. The other branch is a panel living in the home canvas.
        GameObject go = prefab ? EngineHost.CreatePrefab("HeartPanel") : Child("HeartPanel", parent);
        go.AddComponent<RectTransform>();
        LifeUIView view = go.AddComponent<LifeUIView>();
        // Heart0 to Heart4 are stored in order, and Fill reads their fillAmount in that order.
        view.Hearts = Enumerable.Range(0, 5).Select(i => Make<Image>("Heart" + i, go.transform)).ToArray();
        return view;
    }

    /// <summary>The home scene with the prefs SplashFlow leaves on a first run; the farm and pen scenes
    /// get the objects the game looks up in them when they load.</summary>
    public static HomeScene Build(bool wofAvailable = false)
    {
        // Every test starts from a fresh Splash scene at the 1920x1080 size that UIScaler measures
        // against.
        EngineHost.Reset("Splash");
        EngineHost.SetScreenSize(1920, 1080);
        // Music and Sound are set only when absent, so prefs a test set before Build survive.
        // isWofAvailable is overwritten on every call.
        if (!PlayerPrefs.HasKey("Music")) PlayerPrefs.SetInt("Music", 1);
        if (!PlayerPrefs.HasKey("Sound")) PlayerPrefs.SetInt("Sound", 1);
        PlayerPrefs.SetInt("isWofAvailable", wofAvailable ? 1 : 0);
        // Loaded Farm scenes get a Train audio source. Farm scenes and any scene whose name starts
        // with Pen_Miss, Pen_Mission_Tutorial included, get the MobileSingleStickControl object.
        // PlayScenesGetTheHeartPanel expects the heart panel to be parented under that object.
        SceneManager.sceneLoaded += (scene, mode) =>
        {
            if (scene.name == "Farm") new GameObject("Train").AddComponent<AudioSource>();
            if (scene.name == "Farm" || scene.name.StartsWith("Pen_Miss")) new GameObject("MobileSingleStickControl").AddComponent<RectTransform>();
        };

        HomeScene s = new HomeScene();
        List<GameObject> roots = new List<GameObject>();
        // Each root is created inactive and remembered. All roots wake together at the end of
        // Build, so every part's Awake sees the other parts' fields already wired.
        Func<string, Transform> root = name =>
        {
            roots.Add(new GameObject(name));
            roots[roots.Count - 1].SetActive(false);
            return roots[roots.Count - 1].transform;
        };
        // The scene needs an AudioListener for the AudioSources Playing inspects.
        Make<Camera>("UI Camera", root("Cameras")).gameObject.AddComponent<AudioListener>();
        Make<WebServices>("WebServices", root("Web"));
        Make<WOFController>("WOFController", root("Wof"));
        s.audio = Make<AudioController>("AudioController", root("Audio"));
        // Each clip is 22050 mono samples at 44100 Hz, i.e. 0.5 seconds. That is why a one-second
        // Advance is enough to let a click sound finish.
        foreach (string clip in new[] { "FarmClip", "Rooster", "FarmHen", "CowMoo", "ButtonClick", "WheelRotate", "HeartRevive" })
            World.Set(s.audio, clip, AudioClip.Create(clip, 22050, 1, 44100, false));

        s.loader = Make<SceneLoader>("SceneLoader", root("Loader"));
        foreach (string tween in new[] { "thisAnimation", "loaderAnimation", "loadingRotator", "loadingScaler" })
            World.Set(s.loader, tween, Fade(tween, s.loader.transform));
        // A short buffer keeps scene loads within the few seconds the tests allow.
        s.loader.loadingBufferTime = 0.2f;
        // The loader and the life manager get identically named popup fields. A test reads the
        // loader's popup for refusals and the life manager's popup for heart prompts.
        Popup(s.loader);
        s.lives = Make<LifeManager>("LifeManager", root("Lives"));
        Popup(s.lives);
        // The life manager is given the prefab heart panel, not the home canvas panel.
        s.lives.HeartPanel = HeartPanel(null, true).gameObject;

        s.home = Make<HomeUIManager>("Home", root("Canvas"));
        Transform h = s.home.transform;
        s.home.Coin = Make<Text>("Coin", h);
        s.home.armoryButton = Make<Button>("Armory", h);
        Make<Text>("Label", s.home.armoryButton.transform);
        Make<Text>("Label", Child("FB", h).transform);
        foreach (string panel in new[] { "Setting", "Share", "Shop", "CreditsPanel", "WOF" })
            World.Set(s.home, panel, Child(panel, h, false));
        s.home.Cow = Child("Cow", h);
        s.home.wofTime = Make<Text>("WofTime", h);
        s.home.WOFButton = Make<RawImage>("WofButton", h);
        s.hearts = HeartPanel(h, false);
        // The settings screen lives on the Setting panel. Its off markers start hidden under that
        // panel.
        s.settings = s.home.Setting.AddComponent<SettingsScreen>();
        World.Set(s.settings, "soundOff", Child("SoundOff", s.home.Setting.transform, false));
        World.Set(s.settings, "musicOff", Child("MusicOff", s.home.Setting.transform, false));

        // The same SampleRotation serves as the test's wheel and as the home manager's
        // WOFRotationController.
        s.wheel = s.home.WOFRotationController = Make<SampleRotation>("Wheel", s.home.WOF.transform);
        // With these spans, a spin is expected to end no earlier than 0.5 + 3 × 0.4 = 1.7 seconds,
        // which is the lower bound checked in the spin test.
        s.wheel.numberOfRotations = 4;
        s.wheel.startSpan = 0.5f;
        s.wheel.middleSpan = 0.4f;
        s.wheel.deacclerationValue = 0.1f;
        s.wheel.StartEase = Ease.InQuad;
        // Eight slots, so each covers 360 / 8 = 45 degrees of the wheel.
        s.wheel.Slots = Enumerable.Range(0, 8).Select(i => (Graphic)Make<Image>("Slot" + i, s.wheel.transform)).ToArray();
        foreach (string prize in new[] { "Coin300", "Coin500", "Coin700", "Coin1000", "CoinAndLife", "Cat1Gun", "Cat2Gun", "Cat3Gun", "Cat4Gun", "Cat5Gun", "Life", "Jackpot" })
        {
            // Each sprite is named after its prize field. Tests identify what a slot offers by
            // reading the sprite name.
            Sprite sprite = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero);
            sprite.name = prize;
            World.Set(s.wheel, prize, sprite);
        }
        s.wheel.mAnim = s.wheel.gameObject.AddComponent<Animator>();
        s.wheel.ResultPanel = Fade("Result", s.home.WOF.transform);
        // blocksRaycasts doubles as the result-open flag: ResultOpen reads it, and the spin is
        // expected to set it when the result appears.
        s.wheel.ResultPanel.GetComponent<CanvasGroup>().blocksRaycasts = false;
        s.wheel.ResultImage = Fade("ResultImage", s.wheel.ResultPanel.transform);
        s.wheel.ResultImage.gameObject.AddComponent<Image>();

        // Roots wake in creation order: cameras, web, wheel controller, audio, loader, lives, then
        // the canvas.
        foreach (GameObject go in roots) go.SetActive(true);
        return s;
    }
}

public class J4HomeScreenTests : World
{
    [Fact]
    public void HomeButtonsOpenSettingsAndMapSwitchMusicAndSoundAndPlayLoadsTheFarm()
    {
        HomeScene s = Build();
        UIscript_1 ui = Make<UIscript_1>("UI");
        ui.MapScreen = Child("Map", null, false);
        Step();
        // The first source the controller reports for the farm clip is the one the music toggle
        // must stop and restart.
        AudioSource farmMusic = s.audio.getAudioSourceFromClip(s.audio.FarmClip)[0].GetComponent<AudioSource>();
        // A first run is expected to show 300 coins and to start the farm music on its own.
        Assert.Equal("300", s.home.Coin.text);
        Assert.True(farmMusic.isPlaying);

        Assert.True(EngineHost.Click(ButtonTo(s.home.OnSettingsPressed)));
        Assert.True(s.home.Setting.activeSelf);
        Button music = ButtonTo(s.settings.ToggleMusic, s.home.Setting.transform);
        Button sound = ButtonTo(s.settings.ToggleSound, s.home.Setting.transform);
        // Only the sound button carries UIButtonEffect. The Step gives it a frame to start before
        // the clicks.
        sound.gameObject.AddComponent<UIButtonEffect>();
        Step();
        EngineHost.Click(music);
        Assert.Equal(0, PlayerPrefs.GetInt("Music"));
        Assert.False(farmMusic.isPlaying);
        EngineHost.Click(music);
        Assert.Equal(1, PlayerPrefs.GetInt("Music"));
        Assert.True(farmMusic.isPlaying);
        // Each music click also plays the 0.5 second click sound. Two clicks close together leave
        // two sources playing it.
        Assert.Equal(2, Playing(s.audio.ButtonClick));
        // Advancing one second lets both click sounds end, so the next counts start from zero.
        EngineHost.Advance(1f);
        EngineHost.Click(sound);
        Assert.Equal(0, PlayerPrefs.GetInt("Sound"));
        // With sound off, the click that turned it off plays nothing. Turning it back on plays
        // exactly one.
        Assert.Equal(0, Playing(s.audio.ButtonClick));
        EngineHost.Click(sound);
        Assert.Equal(1, PlayerPrefs.GetInt("Sound"));
        Assert.Equal(1, Playing(s.audio.ButtonClick));

        Assert.True(EngineHost.Click(ButtonTo(ui.Mapscreen)));
        Assert.True(ui.MapScreen.activeSelf);

        // Play is expected to copy penLevel into currentPen before loading the farm.
        PenUnlockingManager.instance.penLevel = 3;
        Assert.True(EngineHost.Click(ButtonTo(s.home.OnPlayPressed)));
        Assert.True(EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == "Farm", 5f));
        Assert.Equal(3, PenUnlockingManager.instance.currentPen);
        // Loading the farm destroys the home objects, so Unity's equality reports the manager as
        // null.
        Assert.True(s.home == null);
    }

    [Fact]
    public void PlayIsRefusedWithNoLivesLeft()
    {
        HomeScene s = Build();
        Step();
        // With zero lives, Play is expected to show the loader popup and stay on Splash.
        s.lives.currentPlayerLives = 0;
        s.home.OnPlayPressed();
        EngineHost.Advance(2f);
        Assert.Equal("You are out of lives!", s.loader.PopupMessage.text);
        Assert.Equal("Splash", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void BackClosesSettingsThenShareThenShopThenAsksToQuit()
    {
        HomeScene s = Build();
        Step();
        GameObject[] panels = { s.home.Setting, s.home.Share, s.home.Shop };
        foreach (GameObject panel in panels) panel.SetActive(true);
        // The loop runs four times. After presses one to three the open-panel count falls 2, 1, 0.
        // The fourth press, with nothing left to close, opens the quit prompt, and Math.Max keeps
        // that last expected count at 0 instead of -1.
        for (int i = 0; i <= panels.Length; i++)
        {
            // Before each press the two-option prompt must still be hidden, so only the last press
            // may ask to quit.
            Assert.False(s.loader.DoubleOption.activeInHierarchy);
            EngineHost.PressKey(KeyCode.Escape);
            Step();
            EngineHost.ReleaseKey(KeyCode.Escape);
            Assert.Equal(Math.Max(0, panels.Length - 1 - i), panels.Count(p => p.activeSelf));
        }
        Assert.Equal("Do you really want to quit?", s.loader.PopupMessage.text);
        Assert.Equal("Yes", s.loader.OkPopup.text);
        Assert.False(EngineHost.QuitRequested);
        // Confirming the prompt is what requests the quit; opening it alone does not.
        s.loader.OnOkPressed();
        Assert.True(EngineHost.QuitRequested);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void ArmoryOpensTheWeaponSceneOnlyAfterTheWeaponTutorial(bool tutorialDone)
    {
        // The tutorial pref is set before Build, so the home manager sees it when it wakes.
        if (tutorialDone) PlayerPrefs.SetString("WeaponTutorial", "yes");
        HomeScene s = Build();
        s.home.armoryButton.onClick.AddListener(s.home.OnWeaponSelectionPressed);
        EngineHost.Advance(0.5f);
        // After half a second, the armory label is expected at full alpha when the tutorial is
        // done and at half alpha when not.
        Assert.Equal(tutorialDone ? 1f : 0.5f, s.home.armoryButton.GetComponentInChildren<Text>().canvasRenderer.GetAlpha());
        EngineHost.Click(s.home.armoryButton);
        EngineHost.Advance(2f);
        Assert.Equal(tutorialDone ? "Main" : "Splash", SceneManager.GetActiveScene().name);
        // The static flag is set only when the click actually opens the weapon scene.
        Assert.Equal(tutorialDone, HomeUIManager.isWeaponsLoadedFromHomeScreen);
    }

    [Fact]
    public void ButtonEffectPressesDownAndBackUpAndAccordionBringsItsParts()
    {
        GameObject accordion = new GameObject("Accordion");
        accordion.AddComponent<UnityEngine.UI.Extensions.Accordion>();
        // Adding Accordion is expected to bring a vertical layout, a size fitter and a toggle
        // group along with it.
        Assert.NotNull(accordion.GetComponent<VerticalLayoutGroup>());
        Assert.NotNull(accordion.GetComponent<ContentSizeFitter>());
        Assert.NotNull(accordion.GetComponent<ToggleGroup>());

        GameObject go = new GameObject("Button");
        // The object is inactive while the effect's tween is set to scale to 0.8 over 0.1 seconds.
        // Each Advance of 0.2 seconds outlasts that tween.
        go.SetActive(false);
        go.AddComponent<UIButtonEffect>();
        // The DOTweenAnimation is found, not added, so UIButtonEffect is expected to bring it
        // along.
        DOTweenAnimation press = go.GetComponent<DOTweenAnimation>();
        press.animationType = DOTweenAnimation.AnimationType.Scale;
        press.endValueV3 = new Vector3(0.8f, 0.8f, 0.8f);
        press.duration = 0.1f;
        press.autoPlay = false;
        go.SetActive(true);
        Step();
        EngineHost.PointerDown(go);
        EngineHost.Advance(0.2f);
        Assert.Equal(0.8f, go.transform.localScale.x, 3);
        EngineHost.PointerUp(go);
        EngineHost.Advance(0.2f);
        Assert.Equal(1f, go.transform.localScale.x, 3);
    }

    [Fact]
    public void ScalerDividesTheFlaggedAxesByTheAspectAgainst1920x1080()
    {
        // Worked example: 2340 / 1080 ≈ 2.1667 against 1920 / 1080 ≈ 1.7778 gives a ratio of
        // 1.21875. The flagged x scale of 2 therefore becomes about 1.641, while the unflagged y
        // stays 2.
        EngineHost.SetScreenSize(2340, 1080);
        GameObject go = new GameObject("Scaled");
        go.SetActive(false);
        Set(go.AddComponent<UIScaler>(), "shouldScaleX", true);
        go.transform.localScale = new Vector3(2f, 2f, 2f);
        go.SetActive(true);
        Assert.Equal(2f / 1.21875f, go.transform.localScale.x, 4);
        Assert.Equal(2f, go.transform.localScale.y);
    }
}

public class J6LivesTests : World
{
    static float[] Fill(LifeUIView view, int digits = 1)
    {
        // fillAmount is rounded to the given number of decimals, so partly filled hearts can be
        // matched exactly.
        return view.Hearts.Select(h => (float)Math.Round(h.fillAmount, digits)).ToArray();
    }

    [Fact]
    public void ALostLifeRefillsAfterTwentySecondsEvenWhilePaused()
    {
        HomeScene s = Build();
        // Linking the home panel here lets the hearts follow the manager from the first frame.
        s.lives.currentLifeUIPanel = s.hearts;
        Step();
        Assert.Equal(new[] { 1f, 1f, 1f, 1f, 1f }, Fill(s.hearts));
        s.lives.DecreaseLife();
        Assert.Equal(4, s.lives.currentPlayerLives);
        // The lost life empties the last heart, index 4.
        Assert.Equal(new[] { 1f, 1f, 1f, 1f, 0f }, Fill(s.hearts));

        // The clock starts within a second of 0: the save time has whole seconds.
        Time.timeScale = 0f;
        // Time is frozen, yet the refill advances, because it is expected to follow the clock and
        // not scaled time. Worked example: 8.9 s of 20 is 0.445, plus up to one second of rounding
        // in the save time, gives 0.44 to 0.5. That leaves 11 or 10 seconds on the timer.
        EngineHost.Advance(8.9f);
        Assert.InRange(s.hearts.Hearts[4].fillAmount, 0.44f, 0.5f);
        Assert.Matches("^00:1[01]$", s.lives.getRemainingTime());
        // At 18.8 seconds the life is not back yet. By 20.1 seconds it is, and the revive sound
        // plays once.
        EngineHost.Advance(9.9f);
        Assert.Equal(4, s.lives.currentPlayerLives);
        EngineHost.Advance(1.3f);
        Assert.Equal(5, s.lives.currentPlayerLives);
        Assert.Equal(1, Playing(s.audio.HeartRevive));
        Assert.False(s.lives.isTimerAvailable());

        s.lives.DecreaseLife();
        EngineHost.Advance(5f);
        // Pausing is expected to save the count and the 5 seconds already spent toward the next
        // life.
        s.lives.OnApplicationPause(true);
        Assert.Equal(4, PlayerPrefs.GetInt("lifecount"));
        Assert.Equal(5f, PlayerPrefs.GetFloat("elapseTime"), 1);
    }

    [Theory]
    [InlineData(2, 5f, 47, 4, 12f)]
    [InlineData(4, 0f, 105, 5, 5f)]
    public void TheTimeTheGameWasClosedIsCredited(int saved, float elapsed, int closedSeconds, int lives, float progress)
    {
        PlayerPrefs.SetInt("lifecount", saved);
        PlayerPrefs.SetFloat("elapseTime", elapsed);
        PlayerPrefs.SetString("savetime", DateTime.Now.AddSeconds(-closedSeconds).ToString());
        HomeScene s = Build();
        Step();
        Assert.Equal(lives, s.lives.currentPlayerLives);
        Assert.InRange(s.lives.getRemainingTimeFraction() * 20f, progress, progress + 3f);
    }

    [Fact]
    public void HeartsShownBeforeTheLifeManagerWaitForIt()
    {
        LifeUIView view = HomeScene.HeartPanel(null, false);
        EngineHost.Advance(0.1f);
        // Without a life manager, the hearts stay empty instead of showing full.
        Assert.Equal(new[] { 0f, 0f, 0f, 0f, 0f }, Fill(view));
    }

    [Fact]
    public void ALifeLostBeforeThePanelIsLinkedEmptiesItsHeart()
    {
        PlayerPrefs.SetInt("lifecount", 3);
        // Saved to the tick, as closed a moment ago: the game's own whole-second save time would
        // credit up to a second more, by the clock's fraction.
        PlayerPrefs.SetString("savetime", DateTime.Now.ToString("o"));
        HomeScene s = Build();
        EngineHost.Advance(10f);
        // With 3 lives and 10 of 20 seconds passed, the fourth heart is half full. The manager is
        // expected to find the scene's panel on its own.
        Assert.Equal(new[] { 1f, 1f, 1f, 0.5f, 0f }, Fill(s.hearts));
        // Dropping to 2 lives moves the half-filled progress one heart down, to index 2.
        s.lives.DecreaseLife();
        Step();
        Assert.Same(s.hearts, s.lives.currentLifeUIPanel);
        Assert.Equal(new[] { 1f, 1f, 0.5f, 0f, 0f }, Fill(s.hearts));
    }

    [Theory]
    [InlineData("Farm", true)]
    [InlineData("Pen_Mission4", true)]
    [InlineData("Pen_Mission_Tutorial", false)]
    [InlineData("Main", false)]
    public void PlayScenesGetTheHeartPanel(string scene, bool shown)
    {
        PlayerPrefs.SetInt("lifecount", 2);
        HomeScene s = Build();
        Step();
        // After the 2 saved lives load, the new scene is expected to get a copy of the heart panel
        // only in Farm and in numbered Pen_Mission scenes.
        SceneManager.LoadScene(scene);
        EngineHost.Advance(0.1f);
        Assert.Equal(shown, s.lives.currentLifeUIPanel != null);
        if (!shown) return;
        Transform panel = s.lives.currentLifeUIPanel.transform;
        Assert.Equal("MobileSingleStickControl", panel.parent.name);
        // The anchored position is compared through its text form, not as raw floats.
        Assert.Equal(new Vector2(-276.9f, -50f).ToString(), ((RectTransform)panel).anchoredPosition.ToString());
        // Zero decimals rounds the third heart's small progress down to 0, leaving only the two
        // saved lives.
        Assert.Equal(new[] { 1f, 1f, 0f, 0f, 0f }, Fill(s.lives.currentLifeUIPanel, 0));
    }

    [Fact]
    public void HeartsSayFullOrSellALifeFor900Coins()
    {
        HomeScene s = Build();
        Step();
        // At full life, pressing the hearts shows a single-option popup and freezes time. Ok
        // closes it within the 0.5 s advance.
        s.hearts.OnHeartspressed();
        Assert.Equal("Full of life!!", s.lives.PopupMessage.text);
        Assert.True(s.lives.SingleOption.activeSelf);
        Assert.Equal(0f, Time.timeScale);
        s.lives.OnOkPressed();
        EngineHost.Advance(0.5f);
        Assert.False(s.lives.Popup.gameObject.activeInHierarchy);

        s.lives.DecreaseLife();
        // The first pass, with 500 coins, cannot afford the 900-coin life and ends with the
        // loader's refusal. The second, with 1000, buys it: 1000 − 900 = 100.
        foreach (int coins in new[] { 500, 1000 })
        {
            PlayerPrefs.SetInt("Coin", coins);
            s.home.UpdateCoins();
            s.hearts.OnHeartspressed();
            Assert.True(s.lives.DoubleOption.activeSelf);
            EngineHost.Advance(5f);
            // The timer reads about 15 s on the first pass and about 10 s on the second, so one
            // pattern covers 05 to 15.
            Assert.Matches("^Next life in 00:(0[5-9]|1[0-5])\nDo you want to buy a life in 900 coins\\?$", s.lives.PopupMessage.text);
            s.lives.OnOkPressed();
            // Ok is expected to restore normal time whether or not the purchase went through.
            Assert.Equal(1f, Time.timeScale);
            EngineHost.Advance(0.5f);
        }
        Assert.Equal("Insufficient Coins", s.loader.PopupMessage.text);
        Assert.Equal(5, s.lives.currentPlayerLives);
        Assert.Equal(100, PlayerPrefs.GetInt("Coin"));
        Assert.Equal("100", s.home.Coin.text);
    }
}

public class J7WheelTests : World
{
    static void Equip(params int[] guns)
    {
        // Guns are saved as JSON, and the status class is reloaded so it reads them; -1 marks an
        // empty slot.
        WeaponsStatus saved = new WeaponsStatus();
        saved.weaponsEquipped = guns;
        PlayerPrefs.SetString("WeaponStatus", JsonUtility.ToJson(saved));
        WeaponsStatus.initWeaponStatusClass();
    }

    static string[] Shown(HomeScene s) { return s.wheel.Slots.Select(g => g.GetComponent<Image>().sprite.name).ToArray(); }

    static bool ResultOpen(HomeScene s) { return s.wheel.ResultPanel.GetComponent<CanvasGroup>().blocksRaycasts; }

    /// <summary>Claims the target slot's prize and checks what it paid against what it shows.</summary>
    static void ClaimAndCheck(HomeScene s)
    {
        // The prize is read from the sprite in the target slot before claiming. Coins and lives
        // are captured first so the change can be measured.
        string prize = Shown(s)[s.wheel.targetSlot];
        int coins = PlayerData.instance.currentData["Coin"], lives = s.lives.currentPlayerLives;
        int[] equipped = WeaponsStatus.getInstance().weaponsEquipped, ammo = { 80, 70, 40, 30, 20 };
        s.wheel.OnClaimPressed();
        // Worked example: Coin300 parses 300 from after the four letters "Coin". Coin1000 pays
        // 1000 and CoinAndLife 500. Every other prize pays no coins.
        int paid = prize == "Coin1000" ? 1000 : prize == "CoinAndLife" ? 500 : prize.StartsWith("Coin") ? int.Parse(prize.Substring(4)) : 0;
        Assert.Equal(coins + paid, PlayerPrefs.GetInt("Coin"));
        Assert.Equal(PlayerPrefs.GetInt("Coin").ToString(), s.home.Coin.text);
        Assert.Equal(lives + (prize.Contains("Life") ? 1 : 0), s.lives.currentPlayerLives);
        // For CatN, the digit picks both the ammo amount and the equipped gun slot. Cat1Gun
        // expects 80 rounds in equipped[0], Cat5Gun 20 in equipped[4].
        if (prize.StartsWith("Cat")) Assert.Equal(ammo[prize[3] - '1'], WeaponsStatus.getInstance().GetAmmo(equipped[prize[3] - '1']));
    }

    [Fact]
    public void TheWheelSpinsToItsTargetSlotAndPaysItsPrize()
    {
        // Only the first two category slots hold guns, so the wheel is expected to offer Cat1Gun
        // and Cat2Gun and no other gun prizes.
        Equip(2, 7, -1, -1, -1);
        PlayerPrefs.SetInt("lifecount", 3);
        HomeScene s = Build(wofAvailable: true);
        Step();
        // A white button marks the wheel as available.
        Assert.Equal(Color.white, s.home.WOFButton.color);

        Assert.True(EngineHost.Click(ButtonTo(s.home.OpenWOF)));
        Assert.True(EngineHost.RunUntil(() => s.home.WOF.activeSelf, 2f));
        Assert.False(s.home.Cow.activeSelf);
        Assert.Equal(new[] { "Cat1Gun", "Cat2Gun", "Coin300", "Coin500", "Coin700", "CoinAndLife", "Jackpot", "Life" }, Shown(s).OrderBy(n => n));

        // Starting the spin is expected to play the wheel sound, use up today's spin and gray the
        // button at once.
        Assert.True(EngineHost.Click(ButtonTo(s.wheel.StartRotation, s.wheel.transform)));
        Assert.Equal(1, Playing(s.audio.WheelRotate));
        Assert.Equal(0, WOFController.instance.isWofAvailable);
        Assert.Equal(Color.gray, s.home.WOFButton.color);
        Assert.True(EngineHost.RunUntil(() => ResultOpen(s), 10f));
        Assert.InRange(Time.time, 0.5f + 3 * 0.4f, 5f);
        // Worked example: the wheel stops at (target − 2) × 45 degrees, so target slot 5 ends at
        // 135.
        Assert.Equal((s.wheel.targetSlot - 2) * 45f, s.wheel.transform.localEulerAngles.z, 1);
        Assert.Same(s.wheel.Slots[s.wheel.targetSlot].GetComponent<Image>().sprite, s.wheel.ResultImage.GetComponent<Image>().sprite);

        ClaimAndCheck(s);
        // Claiming closes the wheel panel and brings the cow back.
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
        HomeScene s = Build(wofAvailable: true);
        Step();
        s.wheel.UpdateValues();
        Assert.Equal(8, Shown(s).Length);
        // Each prize kind shown except the jackpot is forced to be the target by re-rolling, at
        // most 500 times. Every roll must land in slots 2 to 7 and never on the jackpot. Then that
        // kind is claimed and its payout checked.
        foreach (string kind in Shown(s).Distinct().Where(n => n != "Jackpot").ToArray())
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
        HomeScene s = Build(wofAvailable: true);
        // A 10 second cooldown lets the test watch the wheel come back.
        WOFController.instance.wofGenerationTime = 10f;
        s.home.OpenWOF();
        EngineHost.Advance(1f);
        s.wheel.StartRotation();
        Step();
        // A second start one frame into the spin is refused with a popup.
        s.wheel.StartRotation();
        Assert.Equal("Already rotating!", s.loader.PopupMessage.text);
        s.loader.OnOkPressed();
        Assert.True(EngineHost.RunUntil(() => ResultOpen(s), 10f));
        s.wheel.OnClaimPressed();
        Assert.True(EngineHost.RunUntil(() => !s.home.WOF.activeSelf, 2f));

        // After the claim, the spin is used up, so opening the wheel is expected to leave the
        // panel closed.
        s.home.OpenWOF();
        EngineHost.Advance(1f);
        Assert.False(s.home.WOF.activeSelf);
        s.wheel.StartRotation();
        Assert.Equal("Please come back tomorrow!", s.loader.PopupMessage.text);
        s.loader.OnOkPressed();
        Assert.Equal(Color.gray, s.home.WOFButton.color);
        // The countdown shows the rest of the 10 second cooldown, which is expected to be 4 to 8
        // seconds at this point.
        Assert.Matches("^00:00:0[4-8]$", s.home.wofTime.text);
        Assert.True(EngineHost.RunUntil(() => WOFController.instance.isWofAvailable == 1, 8f));
        Step();
        Assert.Equal(Color.white, s.home.WOFButton.color);
    }

    [Fact]
    public void BlinkTogglesTheImageEveryHalfSecond()
    {
        Image image = Make<Image>("Blink");
        image.gameObject.AddComponent<WOFBlink>();
        // Worked example: at 0.46 s the image is still on, at 0.52 s it is off, and at 1.02 s it
        // is on again, one toggle per half second.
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
    [InlineData(7, 359f, 6)]
    public void RadialMenuHighlightsTheSliceUnderThePointer(int items, float degrees, int item)
    {
        GameObject go = new GameObject("Menu");
        go.SetActive(false);
        CircularMotion menu = go.AddComponent<CircularMotion>();
        for (int i = 0; i < items; i++) menu.buttons.Add(new MenuButton { SceneImage = Make<Image>("B" + i) });
        go.SetActive(true);
        // Sine for x and cosine for y put 0 degrees straight up and let angles grow clockwise, a
        // quarter of the screen from the centre. With 4 items each slice spans 90 degrees, so 10 →
        // 0 and 100 → 1. With 7 items each spans about 51.4 degrees, so 359 → 6.
        double a = degrees * Math.PI / 180.0;
        EngineHost.MoveMouse(new Vector2(Screen.width * (0.5f + 0.25f * (float)Math.Sin(a)), Screen.height * (0.5f + 0.25f * (float)Math.Cos(a))));
        Step();
        Assert.Equal(item, menu.CurrentItem);
        // The highlight moves only when the slice changes; slice 0 is where it starts.
        Assert.Equal(item == 0 ? items : items - 1, menu.buttons.Count(b => b.SceneImage.color.Equals(Color.white)));
        // Pressing the left mouse button paints the highlighted item in its press colour.
        EngineHost.PressMouse(0);
        Step();
        Assert.Equal(menu.buttons[item].PressColor, menu.buttons[item].SceneImage.color);
    }
}

public class J8MapTests : World
{
    /// <summary>The map's pen panel, with the pictures its Resources folder holds.</summary>
    static MapScenePanel Panel()
    {
        // Registers 40 textures, friend1 to friend20 and enemy1 to enemy20, under the Resources
        // paths the panel loads.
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
        p.friendly = Make<Image>("Friend", go.transform);
        p.enemyly = Make<Image>("Enemy", go.transform);
        foreach (string text in new[] { "reward", "FbName", "BestTime", "PenName", "EnemyCount" })
            Set(p, text, Make<Text>(text, go.transform));
        p.FB_Butt = Make<Button>("FB", go.transform).gameObject;
        // Both play buttons call the same Play method.
        p.Play_Butt = ButtonTo(p.Play, go.transform).gameObject;
        p.Play_Butt_2 = ButtonTo(p.Play, go.transform).gameObject;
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
        PlayerPrefs.SetInt("BestScore3", 38);   // as penMode saves the time of pen index 2
        Build();
        MapScenePanel panel = Panel();
        Step();
        // Before a pen is picked, the FB button shows and the second play button is hidden.
        Assert.True(panel.FB_Butt.activeSelf && !panel.Play_Butt_2.activeSelf);

        // Index 2 is expected to show pen 3: 3 × 500 = 1500 reward, 3 + 4 = 7 enemies, and the
        // best time saved under BestScore3.
        Assert.True(EngineHost.Click(ButtonTo(() => panel.calc(2))));
        Assert.Equal(new[] { "friend3", "enemy3", "Pen : 3", "1500", "No. of Enemies: 7", "Best Time: 38s" }, Shown(panel));
        Assert.True(EngineHost.Click(panel.Play_Butt.GetComponent<Button>()));
        Assert.True(EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == "Farm", 5f));
        Assert.Equal(2, PenUnlockingManager.instance.currentPen);
        // Play is expected to store the picked index both as currentPen and in the PenValue pref.
        Assert.Equal(2, PlayerPrefs.GetInt("PenValue"));
    }

    [Theory]
    [InlineData(5, false, "friend6", "Pen : 6", "3000", "No. of Enemies: 10", "Best Time: 0s")]
    [InlineData(23, false, "friend4", "Pen : 24", "12000", "No. of Enemies: 28", "Best Time: 7s")]
    public void PensPastTheLevelAreLockedAndPicturesWrapAtTwenty(int pen, bool unlocked, string friend, string name, string reward, string enemies, string best)
    {
        PenUnlockingManager.instance.penLevel = 3;
        PlayerPrefs.SetInt("BestScore24", 7);
        Build();
        MapScenePanel panel = Panel();
        Step();
        panel.calc(pen);
        Assert.Equal(new[] { friend, friend.Replace("friend", "enemy"), name, reward, enemies, best }, Shown(panel));
        // A locked pen leaves the second play button non-interactive, and a click on play stays on
        // Splash.
        Assert.Equal(unlocked, panel.Play_Butt_2.GetComponent<Button>().interactable);
        EngineHost.Click(panel.Play_Butt.GetComponent<Button>());
        EngineHost.Advance(2f);
        Assert.Equal(unlocked ? "Farm" : "Splash", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void PinchZoomStaysBetweenThreeAndFive()
    {
        EngineHost.SetScreenSize(1920, 1080);
        Camera cam = Make<Camera>("UI Camera");
        cam.orthographic = true;
        cam.transform.position = new Vector3(0f, 0f, -10f);
        ScrollRect scroll = Make<ScrollRect>("Scroll");
        GameObject map = Child("MapContent", scroll.transform, false);
        // The map starts at scale 3, the lower limit of the zoom.
        map.AddComponent<RectTransform>().localScale = new Vector3(3f, 3f, 3f);
        ZoomAtPoint zoomer = map.AddComponent<ZoomAtPoint>();
        zoomer.UICamera = cam;
        zoomer.Smoothness = 10f;
        map.SetActive(true);
        Step();

        foreach (float spread in new[] { 40f, -40f })
        {
            // First pass: the fingers start 60 px either side of the 960 px centre and spread 40
            // px per step, so the zoom tops out at 5. Second pass: they start far apart and close
            // in, so the zoom bottoms out at 3.
            float left = spread > 0 ? 900f : 300f, right = spread > 0 ? 1020f : 1620f, end = spread > 0 ? 5f : 3f;
            EngineHost.TouchDown(0, new Vector2(left, 540f));
            EngineHost.TouchDown(1, new Vector2(right, 540f));
            Step();
            Assert.False(scroll.enabled);
            // While two fingers are down, the map is expected to sit under a Pivot object with
            // scrolling off.
            Assert.Equal("Pivot", map.transform.parent.name);
            for (int i = 1; i <= 12; i++)
            {
                EngineHost.TouchMove(0, new Vector2(left - i * spread, 540f));
                EngineHost.TouchMove(1, new Vector2(right + i * spread, 540f));
                Step();
                Assert.InRange(map.transform.parent.localScale.x, 3f, 5f);
            }
            EngineHost.Advance(3f);
            Assert.Equal(end, map.transform.parent.localScale.x, 2);
            EngineHost.TouchUp(0);
            Step();
            // Lifting one finger returns the map to the scroll view, with the pivot's scale
            // carried over to the map itself.
            Assert.Same(scroll.transform, map.transform.parent);
            Assert.Equal(end, map.transform.localScale.x, 2);
            EngineHost.TouchUp(1);
            EngineHost.Advance(0.04f);
            // Scrolling comes back only after the second finger lifts.
            Assert.True(scroll.enabled);
        }
        Assert.Null(GameObject.Find("Pivot"));
    }

    [Fact]
    public void AFingerDragScrollsTheMapWhichEasesToAStop()
    {
        // The ButPress object is given an inactive panel.
        Make<ButPress>("Buttons").Panel = Child("Panel", null, false);
        scrollNew scroll = Make<scrollNew>("Scroller");
        scroll.Plain = Child("Plain", null);
        // upLimit -50 and downLimit 50 bound the plain's movement.
        scroll.upLimit = -50f;
        scroll.downLimit = 50f;
        EngineHost.TouchDown(0, Vector2.zero);
        for (int i = 1; i <= 5; i++)
        {
            // The finger moves 10 px up per frame, 50 px in all.
            EngineHost.TouchMove(0, new Vector2(0f, 10f * i));
            Step();
        }
        EngineHost.TouchUp(0);
        EngineHost.Advance(5f);
        Assert.False((bool)Field(scroll, "isMoving"));
        // After five seconds the drag is expected to have stopped, with the plain moved between 1
        // and 50 along x.
        Assert.InRange(scroll.Plain.transform.position.x, 1f, 50f);
    }
}
