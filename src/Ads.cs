/*
 * Static facade over FBAds for banner, rewarded video and interstitial ads and for analytics
 * events; a scene instance starts FBAds in Start, after which the static calls forward to it.
 * Interstitials are gated by the "show_ads" action period from GameConfig, and the LeChuck path
 * records that same action time. Each event logger forwards to FBAds, then builds a parameter
 * dictionary used only for the debug log line.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using LeChuckAPI;

using Facebook.Unity;
using System.Collections.Generic;
using UnityEngine.Events;

public class Ads : MonoBehaviour
{
    /// <summary>
    /// When true, Log writes every message to the Unity console with an "FB: " prefix.
    /// </summary>
    public static bool debug = true;
    static public bool lechuckVideoRewardAvailable = false;

    void Awake()
    {

    }

    public void Start()
    {
        FBAds.Start();
    }

    public static void LoadBannerAd()
    {
        FBAds.LoadBannerAd();
    }
    public static void ShowBannerAd()
    {
        FBAds.ShowBannerAd(AudienceNetwork.AdPosition.TOP, 0);
    }
    public static void DisposeBannerAd()
    {
        FBAds.DisposeBannerAd();
    }

    public static bool IsBannerAdLoaded()
    {
        return FBAds.IsBannerAdLoaded();
    }

    public static bool IsRewardedVideoAvailable()
    {
        return FBAds.rewardedVideoAvailable;
    }
    public static void LoadRewardedVideoAd(UnityAction callbackLoadedOK = null, bool forceReload = false)
    {
        FBAds.LoadRewardedVideoAd(callbackLoadedOK, forceReload);
    }
    public static void ShowRewardedVideoAd(UnityAction callbackOK = null)
    {
        FBAds.ShowRewardedVideoAd(callbackOK);
    }

    public static void LoadInterstitialAd(UnityAction callbackLoadedOK = null, UnityAction callbackLoadedKO = null)
    {
        FBAds.LoadInterstitialAd(callbackLoadedOK, callbackLoadedKO);
    }

    /// <summary>
    /// Passes force false and no callback, so the caller gets nothing back when the ad ends or is
    /// skipped.
    /// </summary>
    public static void ShowInterstitialAdNoCallback()
    {
        ShowInterstitialAd(false);
    }

    /// <summary>
    /// If CUtils reports "show_ads" unavailable for adPeriod, no ad is shown but callbackOK still
    /// runs, so callers continue their flow either way.
    /// </summary>
    public static void ShowInterstitialAd(bool force = false, UnityAction callbackOK = null)
    {
        if (CUtils.IsActionAvailable("show_ads", GameConfig.instance.adPeriod))
            FBAds.ShowInterstitialAd(force, callbackOK);
        else
        {
            Log("AD PERIOD skipped");
            if (callbackOK != null)
                callbackOK();
        }
    }
    public static void DisposeInterstitialAd()
    {
        FBAds.DisposeInterstitialAd();
    }

    public static bool IsInterstitialAdLoaded()
    {
        return FBAds.IsInterstitialAdLoaded();
    }

    static void Log(string msg)
    {
        if (debug)
        {
            UnityEngine.Debug.Log("FB: " + msg);
        }
    }



    /// <summary>
    /// Loads rewarded video and interstitial only once the Facebook SDK reports itself initialized;
    /// before that, nothing is requested.
    /// </summary>
    public static void PreLoadAds()
    {

        if (FB.IsInitialized)
        {
            FBAds.LoadRewardedVideoAd();
            FBAds.LoadInterstitialAd();
        }
    }





    /// <summary>
    /// Does nothing, and never calls callbackOK, when the LeChuck API is not ready.
    /// </summary>
    protected static void LechuckShowInterstitial(UnityAction callbackOK = null)
    {
        if (GameManager.IsLechuckApiReady())
        {
            // Pauses game time while the ad plays; time resumes only on an "endOk" or "endKo"
            // event.
            Time.timeScale = 0;

            GameManager.lechuck.api.showInterlevelAd((interlevelAd) =>
            {
                if (interlevelAd.adEvent == "endOk" || interlevelAd.adEvent == "endKo")
                {
                    if (callbackOK != null)
                        callbackOK();

                    Time.timeScale = 1;
                }
                // Runs on every ad event, not just the end ones, so the ad-period timer restarts
                // on each event.
                CUtils.SetActionTime("show_ads");
            }, "https://adportal.example/video/tags.php?id=uno-heroes&type=desktop");

        }
    }

    public static void LogOpenAvatarPanelEvent()
    {
        FBAds.LogOpenAvatarPanelEvent();

        if (debug) Log("Logging FB:  event 'OpenAvatarPanel'");
    }
    public static void LogPurchaseAvatarEvent(int avatarIndex, int price)
    {
        var parameters = new Dictionary<string, object>();
        parameters["avatarIndex"] = avatarIndex;
        parameters["price"] = price;



        FBAds.LogPurchaseAvatarEvent(avatarIndex, price);

        // string.Join over the dictionary prints each KeyValuePair as "[key, value]", e.g. index 3
        // and price 100 log "[avatarIndex, 3], [price, 100]".
        if (debug) Log("Logging FB:  event 'PurchaseAvatar' " + string.Join(", ", parameters));
    }


    public static void LogUserGetCoinsEvent(string origin)
    {
        var parameters = new Dictionary<string, object>();
        parameters["origin"] = origin;

        FBAds.LogUserGetCoinsEvent(origin);

        if (debug) Log("Logging FB:  event 'UserGetCoins' " + string.Join(", ", parameters));
    }


    public static void LogPlayGameModeEvent(int numPlayers)
    {
        var parameters = new Dictionary<string, object>();
        parameters["numPlayers"] = numPlayers;

        FBAds.LogPlayGameModeEvent(numPlayers);

        if (debug) Log("Logging FB:  event 'PlayGameMode' " + string.Join(", ", parameters));
    }

    public static void LogReplayGameEvent(int numPlayers)
    {
        var parameters = new Dictionary<string, object>();
        parameters["numPlayers"] = numPlayers;

        FBAds.LogReplayGameEvent(numPlayers);

        if (debug) Log("Logging FB:  event 'ReplayGame' " + string.Join(", ", parameters));
    }


}
