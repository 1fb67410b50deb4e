// Service stand-in: the admob ad plugin (namespace admob). No network: after initAdmob an
// interstitial is ready; showing it fires the plugin's opened and closed events at once, and
// loading one fires its loaded event at once.
using UnityEngine;

namespace admob
{
    public delegate void AdmobEventHandler(string eventName, string msg);

    public class AdmobEvent
    {
        public const string onAdLoaded = "onAdLoaded";
        public const string onAdOpened = "onAdOpened";
        public const string onAdClosed = "onAdClosed";
    }

    public enum AdmobGender { MALE }

    public class Admob
    {
        static Admob instance;
        bool inited, interstitialReady;

#pragma warning disable 0067 // banners, rewarded and native ads are never shown by the game
        public event AdmobEventHandler bannerEventHandler;
        public event AdmobEventHandler rewardedVideoEventHandler;
        public event AdmobEventHandler nativeBannerEventHandler;
#pragma warning restore 0067
        public event AdmobEventHandler interstitialEventHandler;

        static Admob()
        {
            EngineHost.Cleared += () => instance = null;
        }

        public static Admob Instance()
        {
            if (instance == null) instance = new Admob();
            return instance;
        }

        public void initAdmob(string bannerID, string fullID)
        {
            inited = true;
            interstitialReady = true;
        }

        /// <summary>Ad targeting; without a network it changes nothing.</summary>
        public void setGender(AdmobGender gender) { }

        public bool isInterstitialReady() { return interstitialReady; }

        public void loadInterstitial()
        {
            if (!inited) return;
            interstitialReady = true;
            Fire(AdmobEvent.onAdLoaded);
        }

        public void showInterstitial()
        {
            if (!interstitialReady) return;
            interstitialReady = false;
            Fire(AdmobEvent.onAdOpened);
            Fire(AdmobEvent.onAdClosed);
        }

        void Fire(string eventName)
        {
            if (interstitialEventHandler != null) interstitialEventHandler(eventName, "");
        }
    }
}
