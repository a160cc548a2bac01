/*
 * Wraps the Facebook SDK and Audience Network as static helpers: Start initialises or activates
 * the SDK, and once init completes PreLoadAds requests a rewarded video and an interstitial. Each
 * ad kind follows a load-then-show cycle. A Load method drops the previous ad object, picks the
 * Android or iOS placement, registers callbacks on GameMaster.instance's game object, and keeps
 * readiness in a static flag that the Show and Is...Loaded methods read. The Show methods run the
 * caller's callback right away when CUtils reports ads removed or no ad is ready, so callers
 * continue their flow either way. The Log...Event methods send app events with small parameter
 * dictionaries.
 */
using UnityEngine;

using System;
using System.Collections.Generic;

using Facebook.Unity;
using AudienceNetwork;

using UnityEngine.UI;
using UnityEngine.Events;

public class FBAds : MonoBehaviour {

	/// <summary>
	/// Gates all diagnostic logging in this class, including the Log helper; the Debug.LogException
	/// in ShowInterstitialAd is not gated.
	/// </summary>
	public static bool debug = false;

	/// <summary>
	/// Placement IDs per platform. Each Load method reads the one for the running platform and
	/// skips the request when it is empty.
	/// </summary>
	protected static string rewardedVideoPlacementAndroid = "YOUR_APP_ID_YOUR_REWARDED_VIDEO_PLACEMENT_ANDROID";
	protected static string rewardedVideoPlacementiOS = "YOUR_APP_ID_YOUR_REWARDED_VIDEO_PLACEMENT_IOS";
	protected static string bannerPlacementAndroid = string.Empty;
	protected static string bannerPlacementiOS = string.Empty;
	protected static string interstitialPlacementAndroid = "YOUR_APP_ID_YOUR_INTERSTITIAL_PLACEMENT_ANDROID";
	protected static string interstitialPlacementiOS = "YOUR_APP_ID_YOUR_INTERSTITIAL_PLACEMENT_IOS";

	protected static AdView bannerAd;
	/// <summary>
	/// Set true only by the AdViewDidLoad callback; ShowBannerAd does nothing while it is false.
	/// </summary>
	protected static bool bannerAdLoaded;
	
	protected static RewardedVideoAd rewardedVideoAd;
	/// <summary>
	/// True once a video has loaded, or at once in the editor. ShowRewardedVideoAd clears it before
	/// showing, so one loaded video is shown at most once.
	/// </summary>
	public static bool rewardedVideoAvailable;
	/// <summary>
	/// True after a load attempt ends either way, which lets a caller tell a failed load from one
	/// still pending.
	/// </summary>
	public static bool rewardedVideoLoadCompleted;
	/// <summary>
	/// Guards the reward callback during one showing. ShowRewardedVideoAd resets it to true, and
	/// whichever of the close, complete or impression events fires first clears it.
	/// </summary>
	private static bool rewardedVideoSemaphoreAvailable = true;

	protected static InterstitialAd interstitialAd;
	protected static bool interstitialAdLoaded;

	void Awake() {

	}

	/// <summary>
	/// If the SDK is already initialised this only logs app activation. Otherwise FB.Init runs
	/// OnFBInitComplete, which activates and then preloads ads.
	/// </summary>
	public static void Start() {
		if (FB.IsInitialized) {
			FB.ActivateApp();
		} else {
			//Handle FB.Init
			FB.Init(() => { OnFBInitComplete(); });
		}
	}

	/// <summary>
	/// Clears the reference and flag first, so a failed or skipped request leaves IsBannerAdLoaded
	/// false. Outside Android and iOS nothing is requested.
	/// </summary>
	public static void LoadBannerAd() {

		bannerAd = null;
		bannerAdLoaded = false;

		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {

			string bannerPlacement = Application.platform == RuntimePlatform.IPhonePlayer ? bannerPlacementiOS : bannerPlacementAndroid;

			if (bannerPlacement == string.Empty) {
				bannerAdLoaded = false;
				return;
			}

			// Callbacks are routed through the GameMaster object, so GameMaster.instance must be
			// set before this runs or the Register call throws.
			bannerAd = new AdView(bannerPlacement, AdSize.BANNER_HEIGHT_50);

			// Register the ad view for callbacks
			bannerAd.Register(GameMaster.instance.gameObject);

			// Setup callbacks                
			bannerAd.AdViewDidLoad = delegate () {
				if (debug) Debug.Log("Ad view loaded.");
				bannerAdLoaded = true;
			};

			bannerAd.AdViewDidFailWithError = delegate (string error) {
				bannerAdLoaded = false;
				if (debug) Debug.Log("Ad view failed to load with error: " + error);
			};

			bannerAd.AdViewWillLogImpression = delegate () {
				if (debug) Debug.Log("Ad view logged impression.");
			};

			bannerAd.AdViewDidClick = delegate () {
				if (debug) Debug.Log("Ad view clicked.");
			};

			// Initiate a request to load an ad.
			bannerAd.LoadAd();
		}
	}

	/// <summary>
	/// Shows only a banner that has finished loading. With AdPosition.CUSTOM the integer is passed
	/// instead of the enum, e.g. ShowBannerAd(AdPosition.CUSTOM, 120) calls Show(120).
	/// </summary>
	public static void ShowBannerAd(AdPosition position = AdPosition.TOP, int customPosition = 0) {

        if (CUtils.IsAdsRemoved())
            return;

		if (bannerAdLoaded) {
			if (position != AdPosition.CUSTOM)
				bannerAd.Show(position);
			else
				bannerAd.Show(customPosition);
		}
	}

	/// <summary>
	/// Disposes the current banner and immediately requests a new one, so after this call a banner
	/// is loading again rather than gone.
	/// </summary>
	public static void DisposeBannerAd() {
		if (bannerAd != null) {
			bannerAd.Dispose();
			bannerAdLoaded = false;
		}

		LoadBannerAd();
	}

	public static bool IsBannerAdLoaded() {
		return bannerAdLoaded;
	}

	/// <summary>
	/// A cached, available video is kept unless forceReload is true. callbackLoadedOK runs only on
	/// a successful load, or at once in the editor where no request is made. On other non-mobile
	/// players the video stays unavailable.
	/// </summary>
	public static void LoadRewardedVideoAd(UnityAction callbackLoadedOK = null, bool forceReload = false) {

		// Keeps the cached video reward
		if (rewardedVideoAd != null && rewardedVideoAvailable && !forceReload) {
			return;
		}

		rewardedVideoAd = null;
		rewardedVideoAvailable = false;

		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {

			string rewardedVideoPlacement = Application.platform == RuntimePlatform.IPhonePlayer ? rewardedVideoPlacementiOS : rewardedVideoPlacementAndroid;

			if (rewardedVideoPlacement == string.Empty) {
				rewardedVideoLoadCompleted = false;
				rewardedVideoAvailable = false;
				return;
			}
			if (debug) Debug.Log("Requested video reward");

			rewardedVideoAd = new RewardedVideoAd(rewardedVideoPlacement);

			// Register the ad view for callbacks
			rewardedVideoAd.Register(GameMaster.instance.gameObject);

			// Setup callbacks                
			rewardedVideoAd.RewardedVideoAdDidLoad = delegate () {
				if (debug) Debug.Log("RewardedVideo ad loaded.");
				rewardedVideoAvailable = true;
				rewardedVideoLoadCompleted = true;
				// The closure captures this call's callback, so each load reports to the caller
				// that started it.
				if (callbackLoadedOK != null) callbackLoadedOK();
			};

			rewardedVideoAd.RewardedVideoAdDidFailWithError = delegate (string error) {
				if (debug) Debug.Log("RewardedVideo ad failed to load with error: " + error);
				// Marks completion without setting availability, which leaves
				// rewardedVideoAvailable false from the reset above.
				rewardedVideoLoadCompleted = true;
			};

			rewardedVideoAd.RewardedVideoAdDidClick = delegate () {
				if (debug) Debug.Log("RewardedVideo ad clicked.");
			};

			// Initiate a request to load an ad.
			rewardedVideoAd.LoadAd();

		} else {
			if (debug) Debug.Log("VideoReward: Not in mobile apps");
			if (Application.isEditor) {
				rewardedVideoAvailable = true;
				if (callbackLoadedOK != null) callbackLoadedOK();
			} else {
				rewardedVideoAvailable = false;
			}
			rewardedVideoLoadCompleted = true;
		}
	}

	/// <summary>
	/// When given, callbackOK runs at once if ads are removed, no video is available or the ad
	/// object is null. Otherwise it runs from the first of the close, complete or impression
	/// events. That event path also starts a new load, but only when a callback was passed.
	/// </summary>
	public static void ShowRewardedVideoAd(UnityAction callbackOK = null) {

        if (CUtils.IsAdsRemoved())
        {
            if (callbackOK != null)
                callbackOK();
            return;
        }

		if (rewardedVideoAvailable) {
			// Clearing the flags before Show sends a second call during playback down the
			// not-available branch instead of showing the same video again.
			rewardedVideoAvailable = false;
			rewardedVideoLoadCompleted = false;
			rewardedVideoSemaphoreAvailable = true;

			if (rewardedVideoAd != null) {
				rewardedVideoAd.RewardedVideoAdDidClose = delegate () {

					if (debug) Debug.Log("RewardedVideo Ad Did close");

					// All three handlers share this check, so the reward callback and reload
					// happen once per showing. For example, impression then complete then close
					// gives a single callback.
					if (rewardedVideoSemaphoreAvailable) {					
						rewardedVideoSemaphoreAvailable = false;
						if (callbackOK != null) { callbackOK(); LoadRewardedVideoAd(); }
					}
				};

				rewardedVideoAd.rewardedVideoAdComplete = delegate () {
					
					if (debug) Debug.Log("RewardedVideo ad completed");

					if (rewardedVideoSemaphoreAvailable) {
						rewardedVideoSemaphoreAvailable = false;
						if (callbackOK != null) { callbackOK(); LoadRewardedVideoAd(); }
					}
				};

				// Because impression also takes the guard, the callback runs when the impression
				// is logged, before the video ends.
				rewardedVideoAd.rewardedVideoAdWillLogImpression = delegate () {
					if (debug) Debug.Log("RewardedVideo will log impression");
					if (rewardedVideoSemaphoreAvailable) {
						rewardedVideoSemaphoreAvailable = false;
						if (callbackOK != null) { callbackOK(); LoadRewardedVideoAd(); }
					}
				};

				rewardedVideoAd.Show();
			} else {
				if (callbackOK != null) { if (debug) Debug.Log("VideoAd IS null: Callback calling"); callbackOK(); } else { if (debug) Debug.Log("VideoAD IS null: No callback to call"); }
			}
		} else {
			if (callbackOK != null) { if (debug) Debug.Log("VideoAd not available: Callback calling"); callbackOK(); } else { if (debug) Debug.Log("VideoAd not available: No callback to call"); }
		}
	}

	/// <summary>
	/// Any earlier interstitial is disposed and dropped before the new request, so
	/// IsInterstitialAdLoaded stays false until this load succeeds.
	/// </summary>
	public static void LoadInterstitialAd(UnityAction callbackLoadedOK = null, UnityAction callbackLoadedKO = null) {
		if (interstitialAd != null) interstitialAd.Dispose();
		interstitialAd = null;
		interstitialAdLoaded = false;

		// On non-mobile platforms no ad is created: callbackLoadedOK runs at once, but
		// interstitialAdLoaded stays false.
		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
			if (debug) Debug.Log("Loading interstitial");
			string interstitialPlacement = Application.platform == RuntimePlatform.IPhonePlayer ? interstitialPlacementiOS : interstitialPlacementAndroid;

			if (interstitialPlacement == string.Empty) {
				interstitialAdLoaded = false;
				return;
			}

			interstitialAd = new InterstitialAd(interstitialPlacement);

			// Register the ad view for callbacks
			interstitialAd.Register(GameMaster.instance.gameObject);

			// Setup callbacks                
			interstitialAd.InterstitialAdDidLoad = delegate () {
				if (debug) Debug.Log("Interstitial Ad view loaded.");
				interstitialAdLoaded = true;
				if (callbackLoadedOK != null) callbackLoadedOK();
			};

			interstitialAd.InterstitialAdDidFailWithError = delegate (string error) {
				interstitialAdLoaded = false;
				if (debug) Debug.Log("Interstitial Ad view failed to load with error: " + error);
				// callbackLoadedKO runs only here, on a failed request. An empty placement returns
				// without calling either callback.
				if (callbackLoadedKO != null) callbackLoadedKO();
			};

			interstitialAd.InterstitialAdWillLogImpression = delegate () {
				if (debug) Debug.Log("Interstitial ad logged impression.");
			};

			interstitialAd.InterstitialAdDidClick = delegate () {
				if (debug) Debug.Log("Interstitial ad clicked.");
			};

			// Initiate a request to load an ad.
			interstitialAd.LoadAd();
		} else {
			if (debug) Debug.Log("Interstitial: Not in mobile apps");
			if (callbackLoadedOK != null) callbackLoadedOK();
		}
	}

	public static void ShowInterstitialAdNoCallback() {
		ShowInterstitialAd();
	}

	/// <summary>
	/// callbackOK runs at once if ads are removed, the adPeriod check fails or nothing is loaded,
	/// and from the impression event when an ad is shown. force skips the adPeriod check. If Show
	/// throws, the exception is only logged and the callback is not called.
	/// </summary>
	public static void ShowInterstitialAd(bool force = false, UnityAction callbackOK = null) {

        if (CUtils.IsAdsRemoved())
        {
            if (callbackOK != null)
                callbackOK();
            return;
        }

		if (force || CUtils.IsActionAvailable("show_ads", GameConfig.instance.adPeriod, true)) {

			try {			
				if (interstitialAdLoaded) {
					// Replaces the impression handler set at load time. CUtils.SetActionTime for
					// "show_ads" is called, and the caller continues, only once an impression is
					// actually logged.
					interstitialAd.InterstitialAdWillLogImpression = delegate () {
						if (debug) Debug.Log("Interstitial ad will log impression.");
						CUtils.SetActionTime("show_ads");
						if (callbackOK != null) callbackOK();
					};

					interstitialAd.Show();
				} else {
					if (callbackOK != null) callbackOK();
				}
			} catch (System.Exception e) {
				Debug.LogException(e);
			}

		} else {
			if (callbackOK != null) callbackOK();
		}
	}

	/// <summary>
	/// Unlike DisposeBannerAd, no new request follows, so LoadInterstitialAd must run before the
	/// next show can succeed.
	/// </summary>
	public static void DisposeInterstitialAd() {
		if (interstitialAd != null) {
			interstitialAd.Dispose();
			interstitialAdLoaded = false;
		}
	}

	public static bool IsInterstitialAdLoaded() {
		return interstitialAdLoaded;
	}

	private static void Log(string msg) {
		if (debug) Debug.Log("Social FB: " + msg);
	}

	/// <summary>
	/// Runs after FB.Init, so the first rewarded video and interstitial are requested as soon as
	/// the SDK is usable.
	/// </summary>
	private static void OnFBInitComplete() {
		FB.ActivateApp();
		if (AccessToken.CurrentAccessToken != null)
			FBAds.Log("Social FB: " + AccessToken.CurrentAccessToken.ToString());
		
		PreLoadAds();
	}

	/// <summary>
	/// Does nothing until FB.Init has completed. The rewarded load keeps a cached available video,
	/// while the interstitial load always replaces the current one.
	/// </summary>
	public static void PreLoadAds() {
		if (FB.IsInitialized) {
			LoadRewardedVideoAd();
			LoadInterstitialAd();
		}
	}

	private static void OnHideUnity(bool isGameShown) {
		FBAds.Log("Social FB. Is game shown: " + isGameShown);
	}

	public static void LogOpenAvatarPanelEvent() {
		FB.LogAppEvent("OpenAvatarPanel");
        if (FBAds.debug) Debug.Log("Logging FB event 'OpenAvatarPanel'");
	}

	/// <summary>
	/// Parameters are passed to FB.LogAppEvent as a dictionary with a null value argument; e.g. (3,
	/// 500) sends avatarIndex=3 and price=500.
	/// </summary>
	public static void LogPurchaseAvatarEvent(int avatarIndex, int price) {
		var payload = new Dictionary<string, object>();
		payload["avatarIndex"] = avatarIndex;
		payload["price"] = price;
		FB.LogAppEvent("PurchaseAvatar", null, payload);
        // string.Join over the dictionary prints each pair as "[key, value]", e.g. "[avatarIndex,
        // 3], [price, 500]".
        if (FBAds.debug) Debug.Log("Logging FB event 'PurchaseAvatar' " + string.Join(", ", payload));
	}

	public static void LogUserGetCoinsEvent(string origin) {
		var payload = new Dictionary<string, object>();
		payload["origin"] = origin;
		FB.LogAppEvent("UserGetCoins", null, payload);
        if (FBAds.debug) Debug.Log("Logging FB event 'UserGetCoins' " + string.Join(", ", payload));
	}

	public static void LogPlayGameModeEvent(int numPlayers) {
		var payload = new Dictionary<string, object>();
		payload["numPlayers"] = numPlayers;
		FB.LogAppEvent("PlayGameMode", null, payload);
        if (FBAds.debug) Debug.Log("Logging FB event 'PlayGameMode' " + string.Join(", ", payload));
	}

	public static void LogReplayGameEvent(int numPlayers) {
		var payload = new Dictionary<string, object>();
		payload["numPlayers"] = numPlayers;
		FB.LogAppEvent("ReplayGame", null, payload);
        if (FBAds.debug) Debug.Log("Logging FB event 'ReplayGame' " + string.Join(", ", payload));
	}

}
