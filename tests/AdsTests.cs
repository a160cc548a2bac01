/*
 * Checks the Ads and FBAds wrappers. Each test calls World.Start first, then drives loading,
 * showing and disposing of rewarded, interstitial and banner ads. Results are read through Ads'
 * public checks, the events and state FB records, and the cached interstitial exposed by FBProbe.
 * Time.timeScale, the "show_ads" action stamp and PlayerPrefs are the shared state the tests look
 * at.
 */
using AudienceNetwork;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.Events;
using Xunit;

public class AdsTests
{
    // Reaches what Ads and FBAds keep to themselves.
    class Probe : Ads
    {
        public static void PortalInterstitial(UnityAction callbackOK) { LechuckShowInterstitial(callbackOK); }
    }

    class FBProbe : FBAds
    {
        /// <summary>
        /// Exposes the cached interstitial, so tests can read and reset its shown, disposed and
        /// callbackObject fields.
        /// </summary>
        public static InterstitialAd Interstitial { get { return interstitialAd; } }
    }

    [Fact]
    public void StartInitialisesTheSdkThenPreloadsBothAds()
    {
        World.Start();
        Assert.True(FB.IsInitialized);
        Assert.True(Ads.IsRewardedVideoAvailable());
        Assert.True(Ads.IsInterstitialAdLoaded());
        Assert.Same(GameMaster.instance.gameObject, FBProbe.Interstitial.callbackObject);

        // Before the SDK is initialised, preloading does nothing.
        Ads.DisposeInterstitialAd();
        // The interstitial is disposed first, so the false result below comes from the skipped
        // preload and not from the ad that Start already loaded.
        FB.Reset();
        Ads.PreLoadAds();
        Assert.False(Ads.IsInterstitialAdLoaded());
    }

    [Fact]
    public void BannerStaysUnloadedWithoutAPlacement()
    {
        World.Start();
        Ads.LoadBannerAd();
        Ads.ShowBannerAd();
        Assert.False(Ads.IsBannerAdLoaded());
        // Disposing with no banner loaded is allowed and leaves the banner unloaded.
        Ads.DisposeBannerAd();
        Assert.False(Ads.IsBannerAdLoaded());
    }

    [Fact]
    public void RewardedVideoRewardsOnceThenReloads()
    {
        World.Start();
        int rewards = 0;
        Ads.ShowRewardedVideoAd(() => rewards++);
        Assert.Equal(1, rewards);
        // Still available after the show, so a show with a callback loads the next video.
        Assert.True(Ads.IsRewardedVideoAvailable());

        // A show with no callback leaves no video cached.
        Ads.ShowRewardedVideoAd();
        Assert.False(Ads.IsRewardedVideoAvailable());

        // With ads removed the reward comes at once, and no video is asked for.
        PlayerPrefs.SetInt("RemoveAds", 1);
        Ads.ShowRewardedVideoAd(() => rewards++);
        Assert.Equal(2, rewards);
        Assert.False(Ads.IsRewardedVideoAvailable());
    }

    [Fact]
    public void OffMobileNoAdLoadsYetTheInterstitialCallbackRuns()
    {
        World.Start();
        // Switching to LinuxPlayer after World.Start takes the run off mobile.
        Application.platform = RuntimePlatform.LinuxPlayer;
        Ads.LoadRewardedVideoAd(null, true);
        Assert.False(Ads.IsRewardedVideoAvailable());
        bool ok = false;
        Ads.LoadInterstitialAd(() => ok = true, null);
        Assert.True(ok);
        Assert.False(Ads.IsInterstitialAdLoaded());
    }

    [Fact]
    public void InterstitialShowsAtMostOncePerAdPeriodAndTheFlowGoesOn()
    {
        World.Start();
        bool loaded = false;
        Ads.LoadInterstitialAd(() => loaded = true, () => Assert.Fail("load failed"));
        Assert.True(loaded);

        int flow = 0;
        Ads.ShowInterstitialAd(false, () => flow++);
        Assert.True(FBProbe.Interstitial.shown);
        // A shown interstitial stamps the show_ads action, so that action is unavailable within
        // GameConfig's adPeriod.
        Assert.False(CUtils.IsActionAvailable("show_ads", GameConfig.instance.adPeriod));

        // Clearing shown lets the next call prove that it skips the ad inside the period while
        // still running the flow, taking flow from 1 to 2.
        FBProbe.Interstitial.shown = false;
        Ads.ShowInterstitialAd(false, () => flow++);
        Assert.False(FBProbe.Interstitial.shown);
        Assert.Equal(2, flow);

        // An adPeriod of 0 makes the action available at once, so this show goes through.
        GameConfig.instance.adPeriod = 0;
        Ads.ShowInterstitialAdNoCallback();
        Assert.True(FBProbe.Interstitial.shown);

        // Once disposed, a show runs the flow at once.
        Ads.DisposeInterstitialAd();
        Assert.False(Ads.IsInterstitialAdLoaded());
        Assert.True(FBProbe.Interstitial.disposed);
        Ads.ShowInterstitialAd(false, () => flow++);
        Assert.Equal(3, flow);
    }

    [Fact]
    public void PortalInterstitialPausesTheGameUntilItEnds()
    {
        World.Start();
        float scaleInCallback = -1;
        Probe.PortalInterstitial(() => scaleInCallback = Time.timeScale);
        // The callback saw timeScale 0, so it runs while the game is still paused, and the scale
        // is back to 1 when the call returns.
        Assert.Equal(0, scaleInCallback);
        Assert.Equal(1, Time.timeScale);
        Assert.False(CUtils.IsActionAvailable("show_ads", GameConfig.instance.adPeriod));
    }

    [Fact]
    public void AnalyticsEventsReachTheSdkWithTheirParameters()
    {
        World.Start();
        Ads.LogOpenAvatarPanelEvent();
        Ads.LogPurchaseAvatarEvent(3, 250);
        Ads.LogUserGetCoinsEvent("video");
        Ads.LogPlayGameModeEvent(3);
        Ads.LogReplayGameEvent(4);
        // Events are kept in the order they were logged, so index i matches the i-th call above.
        var events = FB.loggedEvents;
        Assert.Equal(new[] { "OpenAvatarPanel", "PurchaseAvatar", "UserGetCoins", "PlayGameMode", "ReplayGame" },
            events.ConvertAll(e => e.name));
        Assert.Equal(3, events[1].parameters["avatarIndex"]);
        Assert.Equal(250, events[1].parameters["price"]);
        Assert.Equal("video", events[2].parameters["origin"]);
        Assert.Equal(3, events[3].parameters["numPlayers"]);
        Assert.Equal(4, events[4].parameters["numPlayers"]);
    }
}
