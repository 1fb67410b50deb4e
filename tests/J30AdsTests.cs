// J30: ads. AdManagerPrineRia starts the admob and Vungle services, shows interstitials and plays a
// rewarded video; the revive panel's "watch ad" button revives the cow through it, and an ad not
// watched to the end discards the revive; Vungletest plays its placement only when an ad is ready.
using System.Reflection;
using admob;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class J30AdsTests : World
{
    const string Placement = "REVIVE01";

    static GameObject Child(GameObject parent, string name)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        return go;
    }

    /// <summary>The ad manager as the first scene holds it, with its ids set; its Start runs on the
    /// first frame.</summary>
    static AdManagerPrineRia AdManager(params string[] placements)
    {
        GameObject go = new GameObject("AdManager");
        go.SetActive(false);
        AdManagerPrineRia ads = go.AddComponent<AdManagerPrineRia>();
        ads.VungleAndroidId = "APP01";
        ads.AdPlacementIds_Android = placements;
        ads.BannerId = "BANNER01";
        ads.FullPublisherId = "FULL01";
        go.SetActive(true);
        EngineHost.Step(0.02f);
        return ads;
    }

    /// <summary>The "RevivePanel" resource: a countdown image and a "watch ad" button.</summary>
    static void RevivePanelResource()
    {
        GameObject panel = EngineHost.CreatePrefab("RevivePanel");
        RevivePlayer revive = panel.AddComponent<RevivePlayer>();
        revive.TimerImage = Child(panel, "Timer").AddComponent<Image>();
        Child(panel, "WatchAd").AddComponent<Button>();
        EngineHost.RegisterResource("RevivePanel", panel);
    }

    /// <summary>The panel the game put up, with its button wired as in the prefab.</summary>
    static Button WatchAdButton(Transform under)
    {
        RevivePlayer revive = under.GetComponentInChildren<RevivePlayer>();
        Button watch = revive.transform.Find("WatchAd").GetComponent<Button>();
        watch.onClick.AddListener(revive.OnWatchAdsPressed);
        return watch;
    }

    [Fact]
    public void WatchingTheAdRevivesTheCowInAPenMission()
    {
        EngineHost.Reset("Pen_Mission3");
        AdManager(Placement);
        RevivePanelResource();
        GameObject mission = new GameObject("PenMode");
        mission.SetActive(false);
        penMode pen = mission.AddComponent<penMode>();
        pen.BgSound = new GameObject("BgSound");
        pen.BgSound.AddComponent<AudioSource>();
        pen.rightTop = new GameObject("CowHealth").AddComponent<Image>();
        pen.rightTop.fillAmount = 0f;
        mission.SetActive(true);
        pen.enabled = false;  // the mission's own Start and Update (J20) stay out of this test

        pen.checkRevive();
        Assert.Equal(0f, Time.timeScale);
        Button watch = WatchAdButton(mission.transform);
        GameObject panel = watch.transform.parent.gameObject;
        EngineHost.Advance(4f, 0.1f);
        Assert.InRange(panel.GetComponent<RevivePlayer>().TimerImage.fillAmount, 0.35f, 0.45f);

        Assert.True(EngineHost.Click(watch));
        EngineHost.Step(0.1f);
        Assert.True(panel == null);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(50f, pen.cur_healthC);
        Assert.Equal(0.5f, pen.rightTop.fillAmount);
        Assert.False(pen.CanRevive);
    }

    [Fact]
    public void AnAdClosedBeforeItsEndDiscardsTheReviveOnTheFarm()
    {
        EngineHost.Reset("Farm");
        AdManager(Placement);
        RevivePanelResource();
        LifeManager lives = new GameObject("LifeManager").AddComponent<LifeManager>();
        new GameObject("Tutorials") { tag = "TutorialScreens" };
        GameObject hud = new GameObject("HUD");
        hud.SetActive(false);
        UIManager ui = hud.AddComponent<UIManager>();
        Set(ui, "clouds", Child(hud, "Clouds"));
        Set(ui, "objectivesScreen", Child(hud, "Objectives"));
        Set(ui, "HudParent", Child(hud, "HudParent").AddComponent<RectTransform>());
        GameObject gameOver = Child(hud, "GameOver");
        gameOver.SetActive(false);
        Set(ui, "gameOver", gameOver);
        ui.BuyObjectiveButtons = new[] { Child(hud, "Buy0") };
        ui.iBtn = Child(hud, "Info");
        hud.SetActive(true);
        ui.enabled = false;  // the farm HUD's own Start (J15) stays out of this test

        ui.checkRevive();
        Assert.Equal(0f, Time.timeScale);
        Button watch = WatchAdButton(hud.transform);
        EngineHost.Step(0.1f);
        EngineHost.CloseNextAdEarly();
        Assert.True(EngineHost.Click(watch));
        EngineHost.Step(0.1f);

        Assert.True(watch == null);
        Assert.Equal(1f, Time.timeScale);
        Assert.True(gameOver.activeSelf);
        Assert.False(lives.canRevive);
        Assert.Equal("Farm", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void RewardedVideoCallbackTellsWhetherTheViewCompleted()
    {
        AdManagerPrineRia ads = AdManager(Placement);
        Assert.True(ads.canLoadVideoAd());
        Assert.True(Admob.Instance().isInterstitialReady());

        bool? watched = null;
        ads.PlayVideoAd(ok => watched = ok);
        Assert.True(watched);

        watched = null;
        EngineHost.CloseNextAdEarly();
        ads.PlayVideoAd(ok => watched = ok);
        Assert.False(watched);

        // The callback is used once: a later ad does not call it again.
        watched = null;
        ads.PlayVideoAd();
        Assert.Null(watched);

        // A manager given no placement ids answers false at once.
        EngineHost.Reset("Startup");
        AdManagerPrineRia none = AdManager();
        watched = null;
        none.PlayVideoAd(ok => watched = ok);
        Assert.False(watched);
    }

    [Fact]
    public void InterstitialIsShownWhenReadyAndElseAsSoonAsItLoads()
    {
        int shown = 0;
        Admob.Instance().interstitialEventHandler += (e, m) => { if (e == AdmobEvent.onAdOpened) shown++; };

        // Asked before the manager's Start (as another screen's Start may), it starts admob itself.
        AdManagerPrineRia ads = new GameObject("AdManager").AddComponent<AdManagerPrineRia>();
        ads.ShowInterstitialAd();
        Assert.Equal(1, shown);

        // Not ready now: it loads one, and the loaded event shows it.
        Assert.False(Admob.Instance().isInterstitialReady());
        ads.ShowInterstitialAd();
        Assert.Equal(2, shown);

        EngineHost.Step(0.02f);
        Assert.True(ads.canLoadVideoAd());
        ads.ShowInterstitialAd();
        Assert.Equal(3, shown);
    }

    [Fact]
    public void VungletestPlaysItsPlacementOnlyWhenAnAdIsReady()
    {
        int played = 0;
        Vungle.onAdStartedEvent += p => played++;
        Vungletest test = new GameObject("Vungletest").AddComponent<Vungletest>();
        test.ShowAd();
        Assert.Equal(0, played);

        EngineHost.Step(0.02f);
        test.ShowAd();
        Assert.Equal(1, played);
    }
}
