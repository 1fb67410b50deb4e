/*
 * Wraps two ad SDKs: AdMob for interstitials and Vungle for video ads. Start sets up both using
 * the Android app and placement ids. PlayVideoAd keeps one pending callback in AdLocalCallback and
 * plays the first placement. The result arrives later in OnAdEnded, which passes whether the view
 * completed and then clears the callback. ShowInterstitialAd shows a ready interstitial or starts
 * a load, and onInterstitialEvent shows the interstitial once it has loaded.
 */
using System;
using admob;
using UnityEngine;

public class AdManagerPrineRia : MonoBehaviour {

    /// <summary>
    /// Set in Awake with no duplicate check, so the manager that woke most recently wins.
    /// </summary>
    public static AdManagerPrineRia instance;

    [Header("Vungle")]
    public string VungleAndroidId = "YOUR_VUNGLE_APP_ID";
    public string VungleiOSId;
    public string[] AdPlacementIds_Android = new string[] {
        "YOUR_VUNGLE_PLACEMENT_ID"
    };
    public string[] AdPlacementIds_iOS;

    string vungleId;
    string[] placementId;

    [Header("Admob")]
    public string BannerId = "YOUR_ADMOB_BANNER_ID";
    public string FullPublisherId = "YOUR_ADMOB_INTERSTITIAL_ID";
    Admob ad;

    /// <summary>
    /// Only one callback can be pending. A new non-null Callback replaces the old one, while a null
    /// argument keeps it.
    /// </summary>
    Action<bool> AdLocalCallback;

    void Awake() {
        instance = this;
    }

    void Start() {
        vungleId = VungleAndroidId;
        placementId = AdPlacementIds_Android;
        initAdmob();
        initVungle();
    }

    void initAdmob() {
        ad = Admob.Instance();
        ad.bannerEventHandler += onBannerEvent;
        ad.interstitialEventHandler += onInterstitialEvent;
        ad.rewardedVideoEventHandler += onRewardedVideoEvent;
        ad.nativeBannerEventHandler += onNativeBannerEvent;
        ad.initAdmob(BannerId, FullPublisherId);
        ad.setGender(AdmobGender.MALE);
        PrineRiaLog.Log("admob inited -------------");
    }

    void initVungle() {
        Vungle.init(vungleId, placementId);
        Vungle.onInitializeEvent += OnVungleInit;
        Vungle.onAdStartedEvent += OnAdStarted;
        Vungle.onAdFinishedEvent += OnAdEnded;
    }

    public void PlayVideoAd(Action<bool> Callback = null) {
        if(Callback != null) {
            AdLocalCallback = Callback;
        }

        // With no placements, the pending callback is told false right away and then cleared.
        if(placementId.Length == 0) {
            PrineRiaLog.LogError("No placement ids found...");
            if(AdLocalCallback != null) {
                AdLocalCallback(false);
            }
            AdLocalCallback = null;
            return;
        }
        // Only the first placement is ever used. If it isn't ready, the caller hears false
        // immediately instead of waiting.
        if(Vungle.isAdvertAvailable(placementId[0])) {
            Vungle.playAd(placementId[0]);
        } else {
            if(AdLocalCallback != null) {
                AdLocalCallback(false);
            }
            AdLocalCallback = null;
            PrineRiaLog.Log("Ad not available");
        }
    }

    public void ShowInterstitialAd() {
        if(ad == null) {
            // Sets up AdMob on demand in case this runs before Start.
            initAdmob();
        }

        if(ad.isInterstitialReady()) {
            ad.showInterstitial();
        } else {
            // Not ready, so a load starts here. onInterstitialEvent shows the interstitial when
            // onAdLoaded arrives, so one call can display the ad later.
            ad.loadInterstitial();
        }
    }

    #region vungle event
    public void OnVungleInit() {
        PrineRiaLog.Log("Vungle initialized");
    }

    public void OnAdStarted(string obj) {
        PrineRiaLog.Log("Vungle initialized " + obj);
    }

    public void OnAdEnded(string status, AdFinishedEventArgs arg) {
        PrineRiaLog.Log("Vungle initialized " + status);
        PrineRiaLog.Log("Vungle is completed view " + arg.IsCompletedView);
        PrineRiaLog.Log("Vungle is Time watched view " + arg.TimeWatched);
        PrineRiaLog.Log("Vungle is WasCallToActionClicked " + arg.WasCallToActionClicked);

        if(AdLocalCallback != null) {
            // Passes true only for a fully watched video, so a skipped ad reports false.
            AdLocalCallback(arg.IsCompletedView);
        }
        AdLocalCallback = null;
    }

    #endregion

    public bool canLoadVideoAd() {
        // Checks only the first placement, so placementId must not be empty here.
        return Vungle.isAdvertAvailable(placementId[0]);
    }

    #region admod event
    void onInterstitialEvent(string eventName, string msg) {
        PrineRiaLog.Log("handler onAdmobEvent---" + eventName + "   " + msg);
        // Shows every interstitial that finishes loading, whoever requested the load.
        if(eventName == AdmobEvent.onAdLoaded)
            Admob.Instance().showInterstitial();
    }

    void onBannerEvent(string eventName, string msg) {
        PrineRiaLog.Log("handler onAdmobBannerEvent---" + eventName + "   " + msg);
    }

    void onRewardedVideoEvent(string eventName, string msg) {
        PrineRiaLog.Log("handler onRewardedVideoEvent---" + eventName + "  rewarded: " + msg);
    }

    void onNativeBannerEvent(string eventName, string msg) {
        PrineRiaLog.Log("handler onAdmobNativeBannerEvent---" + eventName + "   " + msg);
    }
    #endregion

    void OnGUI1() {
        if(GUI.Button(new Rect(0, 0, 300, 300), "ShowVideoAd")) {
            PlayVideoAd();
        }
    }
}
