// Issue 4: the splash and intro (J2), the scene, screen and popup transitions (J3), music and sound
// (J5). The Splash scene's objects are built as its author would have set them, then driven by the
// player loop.
using System.Linq;
using System.Reflection;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class SplashTransitionsAudioTests : World
{
    // ---- scene building -------------------------------------------------------------------------


    static AudioClip Clip(string name, float seconds)
    {
        // At 100 samples a second the sample count is seconds times 100, so Clip("Click", 0.2f)
        // holds 20 samples and lasts 0.2 s. The int cast drops anything finer than a hundredth of
        // a second. The clips the tests time against, such as the 0.2 s click or the 20 s loops,
        // take their lengths from here.
        return AudioClip.Create(name, (int)(seconds * 100), 1, 100, false);
    }

    static GameObject Child(Transform parent, string name, bool active = true)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent);
        // Setting the active state after parenting lets a caller build screens that start hidden,
        // as Screens and MakeSplash do.
        go.SetActive(active);
        return go;
    }

    /// <summary>A canvas group faded from 0 to 1 in duration seconds, played by hand, on unscaled time.</summary>
    static DOTweenAnimation Fade(Transform parent, string name, float duration)
    {
        GameObject go = Child(parent, name);
        // The fade starts from alpha 0 and ends at 1, so the Alpha readings in the tests go from
        // near 0 (uncovered or hidden) to near 1 (covered or shown).
        go.AddComponent<CanvasGroup>().alpha = 0f;
        DOTweenAnimation a = go.AddComponent<DOTweenAnimation>();
        a.animationType = DOTweenAnimation.AnimationType.Fade;
        a.endValueFloat = 1f;
        a.duration = duration;
        a.easeType = Ease.Linear;
        // With autoPlay off, nothing fades until the code under test plays the animation.
        a.autoPlay = false;
        // The animation runs on unscaled time, so it still completes while a popup holds
        // Time.timeScale at 0. The single-option popup test depends on this when it expects full
        // alpha after 0.3 s.
        a.isIndependentUpdate = true;
        return a;
    }

    /// <summary>
    /// Works only on objects built by Fade, which is what puts the CanvasGroup there.
    /// </summary>
    static float Alpha(DOTweenAnimation a) { return a.GetComponent<CanvasGroup>().alpha; }

    /// <summary>The camera that hears the game, and the controller that keeps the clips.</summary>
    static AudioController MakeAudio()
    {
        // MakeSplash and the Music theory find this listener by the name "UI Camera", so MakeAudio
        // must run before MakeSplash.
        new GameObject("UI Camera").AddComponent<AudioListener>();
        GameObject go = new GameObject("AudioController");
        // The object stays inactive while the clips are assigned. Unity wakes a component only
        // when its object becomes active, so the controller starts up with every clip field
        // already set.
        go.SetActive(false);
        AudioController audio = go.AddComponent<AudioController>();
        audio.ButtonClick = Clip("Click", 0.2f);
        audio.MainAmbient = Clip("MainAmbient", 20f);
        audio.FarmClip = Clip("FarmClip", 20f);
        audio.Rooster = Clip("Rooster", 1f);
        audio.FarmHen = Clip("FarmHen", 1f);
        audio.CowMoo = Clip("CowMoo", 1f);
        go.SetActive(true);
        return audio;
    }

    /// <summary>The loader kept across scenes: a cover faded over the screen, the spinner, and the popup.</summary>
    static SceneLoader MakeSceneLoader()
    {
        new GameObject("WebServices").AddComponent<WebServices>();
        GameObject root = new GameObject("SceneLoader");
        // The same inactive-while-wiring pattern as MakeAudio: the loader wakes only at the
        // SetActive(true) below, with all of its animations and texts in place.
        root.SetActive(false);
        SceneLoader loader = root.AddComponent<SceneLoader>();
        loader.loadingBufferTime = 0.4f;
        // The 0.5 s cover fade plus the 0.4 s loadingBufferTime gives the 0.9 s point at which
        // LoadScene and LoadObject are expected to swap.
        loader.thisAnimation = Fade(root.transform, "Cover", 0.5f);
        loader.loaderAnimation = Fade(root.transform, "Loader", 0.2f);
        loader.loadingScaler = Fade(root.transform, "Scaler", 0.5f);
        loader.loadingRotator = Fade(root.transform, "Rotator", 0.5f);
        loader.Popup = Fade(root.transform, "Popup", 0.3f);
        // The panel animation is a child of the popup, so hiding the popup hides the panel too.
        loader.popupScaleAnimation = Fade(loader.Popup.transform, "Panel", 0.3f);
        loader.SingleOption = Child(loader.Popup.transform, "SingleOption");
        loader.DoubleOption = Child(loader.Popup.transform, "DoubleOption");
        loader.PopupMessage = Child(loader.Popup.transform, "Message").AddComponent<Text>();
        loader.OkSingleText = Child(loader.SingleOption.transform, "Ok").AddComponent<Text>();
        loader.OkPopup = Child(loader.DoubleOption.transform, "Ok").AddComponent<Text>();
        loader.CancelButtonText = Child(loader.DoubleOption.transform, "Cancel").AddComponent<Text>();
        // The popup starts hidden. The popup tests expect the loader to show it on demand and hide
        // it again once the popup is dismissed.
        loader.Popup.gameObject.SetActive(false);
        root.SetActive(true);
        // One 0.02 s step lets the freshly activated loader run a frame before the test calls into
        // it. The reload test relies on this step to see a duplicate loader already gone.
        EngineHost.Step(0.02f);
        return loader;
    }

    static HomeViewController MakeHomeView()
    {
        GameObject go = new GameObject("HomeView");
        go.SetActive(false);
        HomeViewController view = go.AddComponent<HomeViewController>();
        view.Home = Child(go.transform, "Home");
        view.Map = Child(go.transform, "Map");
        view.Splash = Child(go.transform, "Splash");
        // The three screens are all created active. The reload test shows that the controller
        // itself picks which one stays on: Splash on first entry, and the last shown screen after
        // a reload.
        go.SetActive(true);
        return view;
    }

    /// <summary>The intro on the splash screen: its screens (each with a button that moves on), the
    /// overlay, the cow sound on its own object and the intro music that plays on awake.</summary>
    static SplashFlow MakeSplash(HomeViewController view, GameObject[] screens, GameObject[] animations, float gap)
    {
        // The flow is built inactive under the Splash screen, so it wakes at the SetActive below
        // with its fields, screens and audio already assigned.
        GameObject go = Child(view.Splash.transform, "SplashFlow", false);
        // This first AudioSource on the flow's own object is the cow sound. The first test finds
        // it with GetComponent and expects it to start about 2 s in.
        go.AddComponent<AudioSource>().clip = Clip("CowSound", 2f);
        SplashFlow splash = go.AddComponent<SplashFlow>();
        // Set writes the gap and the screen list by field name, since the tests assign them here
        // rather than through public fields.
        Set(splash, "maxGapBetweenScreens", gap);
        Set(splash, "allScreens", screens);
        foreach (GameObject screen in screens)
            screen.AddComponent<Button>().onClick.AddListener(splash.NextScreen);
        splash.ScreensAnimations = animations;
        // Found by name, so this returns null unless MakeAudio has already built the camera.
        splash.Camera = GameObject.Find("UI Camera");
        splash.Home = view.Home;
        splash.Overlay = Fade(view.Splash.transform, "Overlay", 0.5f);
        splash.CinemaHolder = Child(view.Splash.transform, "CinemaHolder", false);
        splash.SecondAudio = Child(view.Splash.transform, "IntroMusic");
        AudioSource music = splash.SecondAudio.AddComponent<AudioSource>();
        music.clip = Clip("Intro", 30f);
        // The intro music is already playing before the flow wakes. The first test expects it to
        // be playing at 3.1 s and stopped by 6.1 s.
        music.Play();
        go.SetActive(true);
        return splash;
    }

    static GameObject[] Screens(Transform parent, string name, int count)
    {
        // The screens are named name0, name1 and so on, and all start inactive. The first test
        // expects the flow itself to show screen 0.
        return Enumerable.Range(0, count).Select(i => Child(parent, name + i, false)).ToArray();
    }

    static void OpenScene(string name)
    {
        SceneManager.LoadScene(name);
        // SceneManager.LoadScene finishes on the next frame, so this step makes the scene active
        // before the test builds objects in it.
        EngineHost.Step(0.02f);
    }

    static void Load(SceneLoader loader, string scene)
    {
        loader.LoadScene(scene);
        // The loader deactivates its own object when a transition ends, and that is the sign of
        // completion used here, with a 3 s cap.
        Assert.True(EngineHost.RunUntil(() => !loader.gameObject.activeSelf, 3f));
        Assert.Equal(scene, SceneManager.GetActiveScene().name);
    }

    static int Playing(AudioClip clip)
    {
        // Counts only sources that both hold the clip and are playing, so a stopped or paused
        // source with the clip does not count.
        return Object.FindObjectsOfType<AudioSource>().Count(s => s.clip == clip && s.isPlaying);
    }

    // ---- J2: splash and intro ---------------------------------------------------------------------

    [Fact]
    public void SplashStepsThroughItsScreensAndHandsOverToTheHomeScreen()
    {
        OpenScene("Splash");
        AudioController audio = MakeAudio();
        SceneLoader loader = MakeSceneLoader();
        HomeViewController view = MakeHomeView();
        GameObject[] screens = Screens(view.Splash.transform, "Screen", 3);
        SplashFlow splash = MakeSplash(view, screens, new GameObject[0], 3f);
        AudioSource cow = splash.GetComponent<AudioSource>();
        AudioSource music = splash.SecondAudio.GetComponent<AudioSource>();
        Assert.True(screens[0].activeSelf && !screens[1].activeSelf);

        // Sampled on either side of 2 s: the cow sound must be silent at 1.9 s and playing at 2.1
        // s.
        EngineHost.Advance(1.9f);
        Assert.False(cow.isPlaying);
        EngineHost.Advance(0.2f);
        Assert.True(cow.isPlaying);

        EngineHost.Advance(1f);   // the gap: the next screen comes by itself, the first is freed
        Assert.True(screens[1].activeSelf);
        // A destroyed object compares equal to null through UnityEngine.Object's equality, which
        // is how these checks tell that a screen was freed.
        Assert.True(screens[0] == null);
        Assert.True(music.isPlaying);
        EngineHost.Advance(3f);
        Assert.False(music.isPlaying);
        // At 6.1 s, 3 s after screen 1 appeared, the flow has still not moved on, so the 3 s gap
        // advances only the first screen.
        Assert.True(screens[1].activeSelf && !screens[2].activeSelf);   // only the first screen moves on by itself

        Assert.True(EngineHost.Click(screens[1].GetComponent<Button>()));
        EngineHost.Step(0.02f);
        Assert.True(screens[2].activeSelf && screens[1] == null);
        // The tap also has to play the click through the AudioController, exactly once.
        Assert.Equal(1, Playing(audio.ButtonClick));

        Assert.True(EngineHost.Click(screens[2].GetComponent<Button>()));
        EngineHost.Advance(1f);
        Assert.True(view.Home.activeSelf && !view.Splash.activeSelf && !view.Map.activeSelf);
        // currentEnabledScreen is static. It outlives the view, which is how the reload test later
        // finds Map restored.
        Assert.Equal(HomeViewController.HomeViewScreen.Home, HomeViewController.currentEnabledScreen);
        // Handing over to Home goes through the scene loader's cover, so the loader must also
        // finish and deactivate.
        Assert.True(EngineHost.RunUntil(() => !loader.gameObject.activeSelf, 1f));
    }

    [Fact]
    public void ATapDuringTheGapMovesOnOnceAndTheFlowNeverStepsBack()
    {
        OpenScene("Splash");
        MakeAudio();
        MakeSceneLoader();
        HomeViewController view = MakeHomeView();
        GameObject[] screens = Screens(view.Splash.transform, "Screen", 3);
        MakeSplash(view, screens, new GameObject[0], 3f);

        EngineHost.Advance(1f);
        // The tap comes at 1 s, inside the 3 s gap, before the automatic advance.
        Assert.True(EngineHost.Click(screens[0].GetComponent<Button>()));
        EngineHost.Step(0.02f);
        Assert.True(screens[1].activeSelf && screens[0] == null);
        EngineHost.Advance(3f);
        // Three seconds later the flow is still on screen 1: the tap used up the automatic advance
        // and did not queue a second step.
        Assert.True(screens[1].activeSelf && !screens[2].activeSelf);
    }

    [Theory]
    [InlineData(-1, true)]   // first launch: Music and Sound default to on
    [InlineData(1, true)]
    [InlineData(0, false)]
    public void TheMusicSettingSwitchesTheCamerasListener(int music, bool hears)
    {
        // With -1 the Music key is left unset, which checks the first-launch defaults.
        if (music >= 0) PlayerPrefs.SetInt("Music", music);
        OpenScene("Splash");
        MakeAudio();
        MakeSceneLoader();
        HomeViewController view = MakeHomeView();
        MakeSplash(view, Screens(view.Splash.transform, "Screen", 2), new GameObject[0], 3f);
        Assert.Equal(hears, GameObject.Find("UI Camera").GetComponent<AudioListener>().enabled);
        // After the splash wakes, both keys are expected to hold a value: the saved Music setting,
        // or 1 if it was unset, and Sound at 1.
        Assert.Equal(music >= 0 ? music : 1, PlayerPrefs.GetInt("Music"));
        Assert.Equal(1, PlayerPrefs.GetInt("Sound"));
    }

    [Fact]
    public void TheOverlaySequenceSwapsScreensUnderTheOverlayAndEndsAtHome()
    {
        OpenScene("Splash");
        MakeAudio();
        MakeSceneLoader();
        HomeViewController view = MakeHomeView();
        GameObject[] animations = Screens(view.Splash.transform, "Comic", 3);
        SplashFlow splash = MakeSplash(view, Screens(view.Splash.transform, "Screen", 3), animations, 3f);

        // Each SwitchScreen fades the 0.5 s overlay in, swaps under full cover and fades back out.
        // By 0.52 s the first comic and the cinema holder are shown.
        splash.SwitchScreen();   // the first: its screen and the cinema holder come under the overlay
        EngineHost.Advance(0.52f);
        Assert.True(animations[0].activeSelf && splash.CinemaHolder.activeSelf);
        EngineHost.Advance(0.5f);
        splash.SwitchScreen();
        EngineHost.Advance(1.02f);
        Assert.True(animations[1].activeSelf && !animations[0].activeSelf);

        splash.SwitchScreen();
        EngineHost.Advance(0.48f);
        // At 0.48 s the overlay is above 0.9 alpha, but the old comic is still shown. The swap
        // waits for full cover.
        Assert.True(Alpha(splash.Overlay) > 0.9f);
        Assert.True(animations[1].activeSelf && !animations[2].activeSelf);
        EngineHost.Advance(0.04f);
        // By 0.52 s the cover is complete and comic 2 has replaced comic 1.
        Assert.True(animations[2].activeSelf && !animations[1].activeSelf);
        EngineHost.Advance(0.5f);
        // By 1.02 s the 0.5 s fade-out has brought the overlay back to 0.
        Assert.InRange(Alpha(splash.Overlay), 0f, 0.01f);

        splash.SwitchScreen();   // the last screen: the overlay covers it and the home screen follows
        EngineHost.Advance(0.52f);
        Assert.False(animations[2].activeSelf);
        EngineHost.Advance(1f);
        // A fourth call after the last comic hides that comic under the overlay, then hands over
        // to Home within another second.
        Assert.True(view.Home.activeSelf && !view.Splash.activeSelf);
    }

    // ---- J3: scene, screen and popup transitions ------------------------------------------------

    [Fact]
    public void LoadSceneCoversTheScreenActivatesTheSceneAndUncovers()
    {
        SceneLoader loader = MakeSceneLoader();
        GameObject leftBehind = new GameObject("Old scene object");

        loader.LoadScene("Main");
        // As the cover starts, the loader mutes the listener and makes the cover block raycasts,
        // so taps cannot reach the old scene.
        Assert.Equal(0f, AudioListener.volume);
        Assert.True(loader.thisAnimation.GetComponent<CanvasGroup>().blocksRaycasts);
        EngineHost.Advance(0.5f);
        Assert.InRange(Alpha(loader.thisAnimation), 0.99f, 1f);
        // The scene in which a test starts is named Startup. After the 0.5 s fade it has not
        // changed yet, because the loader still waits out loadingBufferTime.
        Assert.Equal("Startup", SceneManager.GetActiveScene().name);

        Assert.True(EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == "Main", 1f));
        // The window 0.9 to 1.1 s matches 0.5 s of fade plus 0.4 s of buffer, with a frame of
        // slack.
        Assert.InRange(Time.time, 0.9f, 1.1f);
        // The load is single-mode, so objects of the old scene are destroyed.
        Assert.True(leftBehind == null);
        Assert.Equal(1f, AudioListener.volume);
        // Volume returns at activation, but the cover is still full and only then fades out.
        Assert.InRange(Alpha(loader.thisAnimation), 0.99f, 1f);

        Assert.True(EngineHost.RunUntil(() => !loader.gameObject.activeSelf, 2f));
        Assert.InRange(Alpha(loader.thisAnimation), 0f, 0.01f);
        // Once uncovered, the cover no longer blocks raycasts.
        Assert.False(loader.thisAnimation.GetComponent<CanvasGroup>().blocksRaycasts);
    }

    [Fact]
    public void LoadObjectSwapsScreensOnceCoveredAndTheHomeViewRestoresTheScreenAfterAReload()
    {
        OpenScene("Splash");
        SceneLoader loader = MakeSceneLoader();
        HomeViewController view = MakeHomeView();
        Assert.True(view.Splash.activeSelf && !view.Home.activeSelf && !view.Map.activeSelf);

        bool called = false;
        loader.LoadObject(view.Map, view.Splash, () => called = true);
        // This second call comes while the first swap is animating, and the test expects it to
        // have no effect.
        loader.LoadObject(view.Home, view.Splash);   // ignored while the first swap animates
        EngineHost.Advance(0.8f);
        // At 0.8 s the cover is still fading in or buffering, so no screen has changed yet.
        Assert.True(view.Splash.activeSelf && !view.Map.activeSelf);
        EngineHost.Advance(0.2f);
        // By 1.0 s, past the 0.9 s mark (0.5 s fade plus 0.4 s buffer), Map has replaced Splash
        // and Home stayed off.
        Assert.True(view.Map.activeSelf && !view.Splash.activeSelf && !view.Home.activeSelf);
        // The callback has not run at the moment of the swap; it must come within the next 0.3 s.
        Assert.False(called);
        Assert.True(EngineHost.RunUntil(() => called, 0.3f));
        Assert.True(EngineHost.RunUntil(() => !loader.gameObject.activeSelf, 1f));
        Assert.InRange(Alpha(loader.thisAnimation), 0f, 0.01f);

        // Leaving the scene and coming back builds the home view anew (and a loader copy that goes,
        // the first one being kept), on the screen last shown.
        Load(loader, "Main");
        Load(loader, "Splash");
        SceneLoader copy = MakeSceneLoader();
        view = MakeHomeView();
        // The second loader's own start-up destroys it, since SceneLoader.instance already holds
        // the first one, which survived both loads.
        Assert.True(copy == null && SceneLoader.instance == loader);
        // The rebuilt view shows Map, the screen last shown before leaving, read from the static
        // currentEnabledScreen.
        Assert.True(view.Map.activeSelf && !view.Splash.activeSelf && !view.Home.activeSelf);
        // The view's own LoadObject switches screens at once, without waiting for a cover.
        view.LoadObject(HomeViewController.HomeViewScreen.Home);
        Assert.True(view.Home.activeSelf && !view.Splash.activeSelf && !view.Map.activeSelf);
    }

    [Fact]
    public void SingleOptionPopupPausesTimeUntilOkRunsItsAction()
    {
        SceneLoader loader = MakeSceneLoader();
        bool ok = false;
        loader.ShowPopupWithSingleOption("You are out of lives!", () => ok = true);
        // The single-option popup pauses game time as soon as it is shown.
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal("You are out of lives!", loader.PopupMessage.text);
        // With no button text given, the OK label defaults to "Ok".
        Assert.Equal("Ok", loader.OkSingleText.text);
        Assert.True(loader.SingleOption.activeSelf && !loader.DoubleOption.activeSelf);
        EngineHost.Advance(0.3f);
        // The popup reaches full alpha in 0.3 s even at time scale 0, because Fade runs on
        // unscaled time.
        Assert.InRange(Alpha(loader.Popup), 0.99f, 1f);

        loader.OnOkPressed();
        // OK runs the action and restores the time scale before it returns, so both checks pass
        // without a step.
        Assert.True(ok);
        Assert.Equal(1f, Time.timeScale);
        // Dismissal fades the popup out and deactivates both the popup and the loader within 0.4
        // s.
        Assert.True(EngineHost.RunUntil(() => !loader.gameObject.activeSelf, 0.4f));
        Assert.False(loader.Popup.gameObject.activeSelf);
        Assert.InRange(Alpha(loader.Popup), 0f, 0.01f);
    }

    [Fact]
    public void PopupVariantsShowTheirTextsAndResumeTimeWithOrWithoutTheAction()
    {
        SceneLoader loader = MakeSceneLoader();
        int oks = 0;

        // Two options: the given texts; Cancel resumes time without the action.
        loader.ShowPopupWithTwoOption("Quit the game?", () => oks++, "Yes", "No");
        Assert.Equal(0f, Time.timeScale);
        Assert.True(loader.DoubleOption.activeSelf && !loader.SingleOption.activeSelf);
        Assert.Equal("Yes", loader.OkPopup.text);
        Assert.Equal("No", loader.CancelButtonText.text);
        // Cancel restores time without calling the action, so oks stays at 0.
        loader.OnCancelPressed();
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(0, oks);
        Assert.True(EngineHost.RunUntil(() => !loader.Popup.gameObject.activeSelf, 0.4f));

        // Ignoring the time scale: time runs on behind the popup; OK runs the action.
        loader.ShowPopupWithSingleOptionIgnoringTimescale("Saved", () => oks++, "Great");
        // This variant never touches the time scale, so time keeps running behind the popup.
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal("Great", loader.OkSingleText.text);
        loader.OnOkPressed();
        Assert.Equal(1, oks);
        Assert.True(EngineHost.RunUntil(() => !loader.Popup.gameObject.activeSelf, 0.4f));
        // A two-option popup with no action of its own runs none on OK.
        loader.ShowPopupWithTwoOption("Sure?");
        loader.OnOkPressed();
        // oks stays at 1, so OK ran no leftover action from the earlier popup.
        Assert.Equal(1, oks);
        Assert.True(EngineHost.RunUntil(() => !loader.Popup.gameObject.activeSelf, 0.4f));

        // Delayed: shown and time paused only after the given real seconds.
        loader.ShowPopupWithSingleOptionDelay("Well done", 1f);
        EngineHost.Advance(0.9f);
        // At 0.9 s of the 1 s delay the popup is still hidden and time still runs.
        Assert.False(loader.Popup.gameObject.activeSelf);
        Assert.Equal(1f, Time.timeScale);
        EngineHost.Advance(0.2f);
        Assert.True(loader.Popup.gameObject.activeSelf);
        // At 1.1 s the popup is shown and time is paused.
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal("Well done", loader.PopupMessage.text);
    }

    [Fact]
    public void LoadSceneWithACallbackRunsItAfterTheSceneIsShownAndIgnoresLoadsMeanwhile()
    {
        SceneLoader loader = MakeSceneLoader();
        string calledIn = null;
        loader.LoadScene("Main", () => calledIn = SceneManager.GetActiveScene().name);
        // force is false, so this load is dropped while the first animates and Main is still the
        // scene reached.
        loader.LoadScene("Pen_Mission1", false);   // ignored while the first load animates
        EngineHost.Advance(3f);
        // The callback records the active scene when it runs. Main here shows it runs after
        // activation.
        Assert.Equal("Main", calledIn);
        Assert.False(loader.gameObject.activeSelf);

        // A forced load goes through even while another animates.
        loader.LoadScene("Splash", false);
        // A forced load replaces the pending Splash load, and Pen_Mission1 ends up active.
        loader.LoadScene("Pen_Mission1", true);
        EngineHost.Advance(3f);
        Assert.Equal("Pen_Mission1", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void AsyncLoadingLoadsTheSceneThatUtilityNames()
    {
        OpenScene("Loading");
        GameObject go = new GameObject("Loading");
        go.SetActive(false);
        AsyncLoading loading = go.AddComponent<AsyncLoading>();
        // loadingDots is written by name because the test has no public field for it. It gets a
        // Text so the dots have something to animate.
        Set(loading, "loadingDots", Child(go.transform, "Dots").AddComponent<Text>());
        go.SetActive(true);
        Assert.True(EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == Utility.instance.sceneToBeLoaded, 1f));
        // Pins the scene Utility names in this setup to Main.
        Assert.Equal("Main", SceneManager.GetActiveScene().name);
    }

    // ---- J5: music and sound ----------------------------------------------------------------------

    [Fact]
    public void MusicAndEffectsFollowTheMusicAndSoundSettings()
    {
        PlayerPrefs.SetInt("Music", 1);
        PlayerPrefs.SetInt("Sound", 1);
        AudioController audio = MakeAudio();
        audio.playLoopAudio(audio.MainAmbient);
        audio.playSingleAudio(audio.ButtonClick);
        Assert.Equal(1, Playing(audio.MainAmbient));
        Assert.Equal(1, Playing(audio.ButtonClick));
        // The 0.2 s click has ended by 0.3 s and its source object has been removed. The 20 s
        // ambient must still be playing at 25.3 s, so it loops.
        EngineHost.Advance(0.3f);   // the click's object goes once the clip is over; the music loops on
        Assert.DoesNotContain(Object.FindObjectsOfType<AudioSource>(), a => a.clip == audio.ButtonClick);
        EngineHost.Advance(25f);
        Assert.Equal(1, Playing(audio.MainAmbient));

        // Music off (as the settings screen saves it and pauses the music): new music starts
        // paused and is not resumed while the setting is off.
        PlayerPrefs.SetInt("Music", 0);
        audio.PauseAllMusic();
        audio.playLoopAudio(audio.FarmClip);
        // While Music is 0, a newly started loop begins paused and UnPauseMusic leaves it silent.
        audio.UnPauseMusic(audio.FarmClip);
        EngineHost.Step(0.02f);
        Assert.Equal(0, Playing(audio.MainAmbient));
        Assert.Equal(0, Playing(audio.FarmClip));

        // Music back on: the paused music resumes.
        PlayerPrefs.SetInt("Music", 1);
        audio.UnPauseMusic(audio.FarmClip);
        Assert.Equal(1, Playing(audio.FarmClip));
        // AS holds one object per looped clip, here MainAmbient and FarmClip.
        Assert.Equal(2, audio.AS.Count);
    }

    [Theory]
    [InlineData(-1, false)]   // an unset Sound reads as 0 here
    [InlineData(0, false)]
    [InlineData(1, true)]
    public void OneOffSoundsPlayOnlyWhenSoundIsOne(int sound, bool plays)
    {
        if (sound >= 0) PlayerPrefs.SetInt("Sound", sound);
        AudioController audio = MakeAudio();
        // The second argument is the volume for this one-off play.
        audio.playSingleAudio(audio.Rooster, 0.5f);
        audio.playSingleAudio3D(audio.CowMoo, new Vector3(10f, 0f, 0f));
        // The test passes only if playing null does not throw.
        audio.playSingleAudio(null);
        // Every one-off play checks Sound and plays only when it reads 1.
        Assert.Equal(plays ? 1 : 0, Playing(audio.Rooster));
        Assert.Equal(plays ? 1 : 0, Playing(audio.CowMoo));
    }

    [Fact]
    public void LoopedMusicIsReusedPerClipMutedByVolumeAndStoppedForGood()
    {
        PlayerPrefs.SetInt("Music", 1);
        AudioController audio = MakeAudio();
        audio.playLoopAudio(audio.FarmClip, true, 0.5f);
        // The same clip reuses its entry in AS. The call restarts that source but keeps its first
        // volume of 0.5.
        audio.playLoopAudio(audio.FarmClip, true, 1f);   // restarts the same source, volume kept
        Assert.Single(audio.AS);
        Assert.Equal(0.5f, audio.AS[0].GetComponent<AudioSource>().volume);

        audio.PauseAllMusic(audio.FarmClip);
        // Pausing one clip sets its volume to 0 and leaves it playing.
        Assert.Equal(0f, audio.AS[0].GetComponent<AudioSource>().volume);
        Assert.Equal(1, Playing(audio.FarmClip));
        audio.ResumeAllMusic(audio.FarmClip);
        // Resuming sets the volume to 1, not back to the earlier 0.5.
        Assert.Equal(1f, audio.AS[0].GetComponent<AudioSource>().volume);

        GameObject source = audio.AS[0];
        audio.StopMusic(audio.FarmClip);
        // A frame passes first, because destroyed objects read as null only after the engine
        // removes them.
        EngineHost.Step(0.02f);
        Assert.True(source == null);
        Assert.Empty(audio.AS);
        audio.playLoopAudio(audio.FarmClip);
        // A fresh loop after StopMusic gets a new source with the default volume of 1.
        Assert.Equal(1f, audio.AS[0].GetComponent<AudioSource>().volume);
    }

    /// <summary>The farm music with its rooster, hen and moo, started as the home and farm screens
    /// start it (the settings screen starts it again on each music toggle).</summary>
    static void PlayFarmMusic(AudioController audio)
    {
        // The interval coroutine is stopped by name before each start, so a second call replaces
        // the sound sequence instead of running two side by side.
        audio.StopCoroutine("PlayIntervalSounds");
        // The six gaps apply in order, with the three clips taken from the second array. The
        // closing 1f is passed through as given.
        audio.PlayAudioWithIntervalAudios(audio.FarmClip, new float[] { 0.1f, 45f, 35f, 41f, 41f, 8f },
            new AudioClip[] { audio.Rooster, audio.FarmHen, audio.CowMoo }, 1f);
    }

    static int IntervalSoundsHeard(AudioController audio, float seconds)
    {
        // Collecting distinct sources means each interval sound counts once, and it must come from
        // a source of its own to count separately.
        var heard = new System.Collections.Generic.HashSet<AudioSource>();
        // Time moves in 0.1 s steps, and the sources are sampled after each one.
        for (float t = 0f; t < seconds; t += 0.1f)
        {
            EngineHost.Step(0.1f);
            foreach (AudioSource a in Object.FindObjectsOfType<AudioSource>())
                if (a.clip == audio.Rooster || a.clip == audio.FarmHen || a.clip == audio.CowMoo) heard.Add(a);
        }
        return heard.Count;
    }

    [Fact]
    public void StartingTheFarmMusicAgainDoesNotStackIntervalSoundsAndAnotherSceneStopsThem()
    {
        PlayerPrefs.SetInt("Music", 1);
        PlayerPrefs.SetInt("Sound", 1);
        AudioController audio = MakeAudio();
        EngineHost.Step(0.02f);
        PlayFarmMusic(audio);
        // Over the first 10 s only the first interval, at 0.1 s, elapses.
        Assert.Equal(1, IntervalSoundsHeard(audio, 10f));   // at 0.1 s
        PlayFarmMusic(audio);
        // The restart at 10 s begins the sequence again: 10 + 0.1 = 10.1, then 10.1 + 45 = 55.1,
        // then 55.1 + 35 = 90.1. The next, at 131.1 s, falls outside the window.
        Assert.Equal(3, IntervalSoundsHeard(audio, 90f));   // at 10.1, 55.1 and 90.1 s
        Assert.Equal(1, Playing(audio.FarmClip));

        SceneManager.LoadScene("Pen_Mission1");
        // Loading another scene ends the interval sounds: none are heard in the following 200 s.
        Assert.Equal(0, IntervalSoundsHeard(audio, 200f));
    }

    [Theory]
    [InlineData(-1, true)]   // these read an unset Sound as on
    [InlineData(1, true)]
    [InlineData(0, false)]
    public void SceneSoundsFollowTheSoundSetting(int sound, bool on)
    {
        if (sound >= 0) PlayerPrefs.SetInt("Sound", sound);
        GameObject element = new GameObject("Element");
        element.SetActive(false);
        // The element is inactive while clip and type are set, so CustomAudioSource configures its
        // source with them when it wakes.
        CustomAudioSource custom = element.AddComponent<CustomAudioSource>();
        custom.clip = Clip("River", 5f);
        custom.audioType = CustomAudioSource.AudioType.ThreeD;
        element.SetActive(true);

        AudioFX fx = new AudioFX { clip = Clip("Tractor", 5f), isLoopable = true };
        // AddSource attaches the AudioFX's source to the given object, and PlayAudioSource then
        // plays it subject to the Sound setting.
        fx.AddSource(new GameObject("Tractor"));
        fx.PlayAudioSource();

        GameObject enemy = new GameObject("Intruder");
        enemy.SetActive(false);
        EnemyInteractionAudio voice = enemy.AddComponent<EnemyInteractionAudio>();
        voice.Speakables = new[] { Clip("Hey", 1f) };
        // The enemy is built inactive, so its clips and speech bubble are in place when it wakes.
        voice.speechBubbles = new[] { Child(enemy.transform, "Bubble").AddComponent<ParticleSystem>() };
        enemy.SetActive(true);

        EngineHost.Step(0.02f);
        Assert.True(custom.audioSource.loop);
        // The ThreeD type is expected to give a looping source with a 30 s... 30-unit max
        // distance.
        Assert.Equal(30f, custom.audioSource.maxDistance);
        Assert.Equal(on, custom.audioSource.isPlaying);
        Assert.Equal(on, fx.audioSource.isPlaying);
        // Each intruder is expected to draw its speaking interval between 4 and 11 s.
        Assert.InRange(voice.audioInterval, 4f, 11f);
        Assert.True(EngineHost.RunUntil(() => voice.audioSource.isPlaying, 12f));
        // The intruder always plays its line; the Sound setting only sets the volume, to 1 or 0.
        Assert.Equal(on ? 1f : 0f, voice.audioSource.volume);

        // Turned the other way in play (the settings screen does so for a pen's elements): the loop
        // follows, and the intruder's next line is spoken at the new volume.
        PlayerPrefs.SetInt("Sound", on ? 0 : 1);
        // The setting alone does not change the playing loop. ConfigureAudioSource has to be
        // called with the new state.
        custom.ConfigureAudioSource(!on);
        Assert.Equal(!on, custom.audioSource.isPlaying);
        EngineHost.Advance(voice.audioInterval);
        // The intruder reads the setting again for its next line, so the new volume applies one
        // interval later.
        Assert.Equal(on ? 0f : 1f, voice.audioSource.volume);
    }
}
