// Stand-in for the Facebook SDK (Facebook.Unity) and Audience Network (AudienceNetwork): no network and
// no sign-in. Init initialises and calls back, app events are printed and kept with their parameters,
// and ads deliver a blank ad through their did-load callback and fire their show callbacks in order.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public class AppEvent
    {
        public string name;
        public Dictionary<string, object> parameters;
    }

    public static class FB
    {
        public static bool IsInitialized { get; private set; }
        /// <summary>Every event logged, in order.</summary>
        public static List<AppEvent> loggedEvents = new List<AppEvent>();

        public static void Init(InitDelegate onInitComplete)
        {
            IsInitialized = true;
            Debug.Log("FB: initialised");
            onInitComplete();
        }

        public static void ActivateApp() { Debug.Log("FB: app activated"); }

        /// <summary>
        /// valueToSum is ignored here, while the Facebook SDK sends it along with the event.
        /// </summary>
        public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
        {
            loggedEvents.Add(new AppEvent { name = logEvent, parameters = parameters ?? new Dictionary<string, object>() });
            Debug.Log("FB: app event " + logEvent + (parameters == null ? "" : " " + string.Join(", ", parameters)));
        }

        /// <summary>For a host or test starting afresh.</summary>
        public static void Reset()
        {
            IsInitialized = false;
            loggedEvents.Clear();
        }
    }

    public class AccessToken
    {
        public static AccessToken CurrentAccessToken { get { return null; } }
    }
}

namespace AudienceNetwork
{
    public enum AdPosition { CUSTOM, TOP, BOTTOM }
    public enum AdSize { BANNER_HEIGHT_50, BANNER_HEIGHT_90, RECTANGLE_HEIGHT_250 }

    public class Ad : IDisposable
    {
        public string placementId;
        public GameObject callbackObject;
        public bool shown, disposed;

        public Ad(string placementId) { this.placementId = placementId; }
        public void Register(GameObject gameObject) { callbackObject = gameObject; }
        public void Dispose() { disposed = true; }

        /// <summary>Marks the ad shown and fires its show callbacks in order.</summary>
        protected bool Show(params Action[] callbacks)
        {
            shown = true;
            foreach (var callback in callbacks)
                if (callback != null)
                    callback();
            return true;
        }

        protected void Load(Action didLoad)
        {
            Debug.Log("AudienceNetwork: blank ad loaded for " + placementId);
            if (didLoad != null)
                didLoad();
        }
    }

    public class AdView : Ad
    {
        public Action AdViewDidLoad, AdViewWillLogImpression, AdViewDidClick;
        public Action<string> AdViewDidFailWithError;

        /// <summary>
        /// The size is ignored here; Audience Network uses it for the banner's dimensions.
        /// </summary>
        public AdView(string placementId, AdSize size) : base(placementId) { }
        public void LoadAd() { Load(AdViewDidLoad); }
        /// <summary>
        /// The position is ignored in both overloads; Audience Network places the banner by it.
        /// </summary>
        public bool Show(AdPosition position) { return Show(AdViewWillLogImpression); }
        public bool Show(double y) { return Show(AdViewWillLogImpression); }
    }

    public class RewardedVideoAd : Ad
    {
        public Action RewardedVideoAdDidLoad, RewardedVideoAdDidClick, RewardedVideoAdDidClose, rewardedVideoAdComplete, rewardedVideoAdWillLogImpression;
        public Action<string> RewardedVideoAdDidFailWithError;

        public RewardedVideoAd(string placementId) : base(placementId) { }
        public void LoadAd() { Load(RewardedVideoAdDidLoad); }

        /// <summary>
        /// Here the impression, completion and close callbacks all fire at once with no video
        /// played; Audience Network fires them as the viewer watches and closes the ad.
        /// </summary>
        public bool Show() { return Show(rewardedVideoAdWillLogImpression, rewardedVideoAdComplete, RewardedVideoAdDidClose); }
    }

    public class InterstitialAd : Ad
    {
        public Action InterstitialAdDidLoad, InterstitialAdWillLogImpression, InterstitialAdDidClick;
        public Action<string> InterstitialAdDidFailWithError;

        public InterstitialAd(string placementId) : base(placementId) { }
        public void LoadAd() { Load(InterstitialAdDidLoad); }

        public bool Show() { return Show(InterstitialAdWillLogImpression); }
    }
}
