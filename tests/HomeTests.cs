/*
 * Drives the game from BootScene through World.Start and checks the purse header, the video-reward
 * modal, the avatar chooser and the coin-fly animation against the game's static state. Each test
 * starts a fresh run, then changes GameManager values or clicks buttons and advances simulated
 * time with Engine.Run so that delayed animations and count-ups can settle. After a scene change
 * through World.Load, the tests read PurseManager.instance again instead of keeping the old purse.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class HomeTests
{
    [Fact]
    public void BootSceneOpensHomeSceneThroughTheLoader()
    {
        var purse = World.Start();
        Assert.Equal("HomeScene", SceneManager.GetActiveScene().name);
        // Loader.instance is checked through Unity's object-to-bool conversion, so a destroyed
        // loader would also fail this assertion.
        Assert.True(Loader.instance);
        Assert.NotNull(purse.GetComponentInParent<HomeScene>());
    }

    [Fact]
    public void PurseShowsAvatarAndStepsTheCoinCount()
    {
        var purse = World.Start();
        var animator = purse.GetComponent<Animator>();
        // Half a second lets the initial count settle at 0 and sets the NewAvatarsAvailable flag,
        // but the Show trigger only fires later, when the avatar profile changes.
        Engine.Run(0.5f);
        Assert.Equal("0", purse.coinsText.text);
        Assert.True(animator.GetBool("NewAvatarsAvailable"));
        Assert.DoesNotContain("Show", animator.triggers);

        GameManager.PlayerCoins = 100;
        // RefreshCoins starts a count-up rather than jumping: right after the call the text reads
        // 20, and two more seconds reach the full 100.
        purse.RefreshCoins();
        Assert.Equal("20", purse.coinsText.text);
        Engine.Run(2);
        Assert.Equal("100", purse.coinsText.text);

        var ace = GameConfig.instance.miniplayProfiles.profiles[0];
        // Marking the first profile purchased before selecting it lets its sprite replace the
        // avatar image.
        ace.isPurchased = true;
        GameManager.PlayerAvatarProfile = ace;
        Engine.Run(0.6f);
        Assert.Equal("Ace", purse.userNameText.text);
        Assert.Equal("Avatars/Avatar0", purse.avatarImage.sprite.name);
        Assert.Contains("Show", animator.triggers);

        // An avatar not purchased shows its name but not its picture.
        GameManager.PlayerAvatarProfile = GameConfig.instance.miniplayProfiles.profiles[3];
        Engine.Run(0.6f);
        Assert.Equal("Dusk", purse.userNameText.text);
        // The sprite is still Avatar0 from the previous profile.
        Assert.Equal("Avatars/Avatar0", purse.avatarImage.sprite.name);
    }

    [Fact]
    public void MoreCoinsOpensTheModalWhoseVideoRewardAddsCoins()
    {
        var purse = World.Start();
        Assert.True(purse.moreCoinsButtonGO.activeSelf);
        World.Click(purse.moreCoinsButtonGO.transform);
        var modal = purse.modalVideo;
        // The button opens the modal at once, with no scene change or delay needed before checking
        // its panel.
        Assert.True(modal.panel.activeSelf);

        // The reward is applied synchronously: 50 coins are added to the zero starting balance, an
        // event tagged with origin video is logged and the modal closes, while the purse text
        // needs two seconds of count-up to follow.
        World.Click(modal.watchButton);
        Assert.Equal(50, GameManager.PlayerCoins);
        Assert.Equal("UserGetCoins", World.LastEvent().name);
        Assert.Equal("video", World.LastEvent().parameters["origin"]);
        Assert.False(modal.panel.activeSelf);
        Engine.Run(2);
        Assert.Equal("50", purse.coinsText.text);

        // Outside HomeScene the button stays hidden even with a video ready.
        World.Load("GameScene");
        // Checking availability first shows that the hidden button comes from the scene, not from
        // a missing video.
        Assert.True(Ads.IsRewardedVideoAvailable());
        Assert.False(PurseManager.instance.moreCoinsButtonGO.activeSelf);
    }

    [Fact]
    public void AvatarClickOpensTheChooserInHomeOrLoadsHomeToOpenIt()
    {
        var purse = World.Start();
        var chooser = purse.GetComponentInParent<HomeScene>().profileChooser;
        purse.OnAvatarClick();
        Assert.True(chooser.activeSelf);
        Assert.Equal("OpenAvatarPanel", World.LastEvent().name);

        // From GameScene the click cannot open the chooser in place, but 0.2 seconds later
        // HomeScene is active with its chooser open, so the request carries across the load.
        World.Load("GameScene");
        PurseManager.instance.OnAvatarClick();
        Engine.Run(0.2f);
        Assert.Equal("HomeScene", SceneManager.GetActiveScene().name);
        Assert.True(PurseManager.instance.GetComponentInParent<HomeScene>().profileChooser.activeSelf);
    }

    [Fact]
    public void CoinsFlyToThePurseThenCountThenCallBack()
    {
        var purse = World.Start();
        GameManager.PlayerCoins = 30;
        string countWhenCalled = null;
        // The callback records its bool argument together with the coin text at the moment it is
        // called, which proves it runs only after the count has finished.
        purse.StartCoroutine(purse.AnimationAddCoinsToPurseCoroutine(ok => countWhenCalled = ok + " " + purse.coinsText.text));
        Engine.Run(0.9f);
        // There is no coin sound by 0.9 seconds but there is one by 1.2, so the flight takes about
        // a second before the coin lands.
        Assert.Null(GameManager.instance.audioSource.lastPlayed);
        Engine.Run(0.3f);
        Assert.Equal("coin", GameManager.instance.audioSource.lastPlayed.name);
        Engine.Run(2);
        Assert.Equal("True 30", countWhenCalled);

        // The inspector's debug trigger runs the animation once.
        GameManager.instance.audioSource.lastPlayed = null;
        // The flag starts the animation during an update and is then cleared so it runs once; 1.2
        // seconds covers the flight up to the sound.
        purse.triggerAddCoinsAnimation = true;
        Engine.Run(1.2f);
        Assert.False(purse.triggerAddCoinsAnimation);
        Assert.Equal("coin", GameManager.instance.audioSource.lastPlayed.name);
    }

    [Fact]
    public void ChooserBadgesAndChoosingBuysAffordableAvatarsOnly()
    {
        var purse = World.Start();
        var home = purse.GetComponentInParent<HomeScene>();
        home.ShowProfileChooser();
        var toggles = home.avatarToggles;
        // With the starting profile, toggle 0 shows the free badge, while toggle 2 is neither free
        // nor current.
        Assert.True(toggles[0].freeBadge.activeSelf);
        Assert.False(toggles[2].freeBadge.activeSelf);
        Assert.False(toggles[2].currentBadge.activeSelf);

        // With zero coins the click buys nothing and logs no purchase, so the last event is still
        // the chooser's OpenAvatarPanel.
        World.Click(toggles[2]);
        Assert.False(GameConfig.instance.miniplayProfiles.profiles[2].isPurchased);
        Assert.True(GameManager.IsFirstOpen);
        Assert.Equal("OpenAvatarPanel", World.LastEvent().name);

        GameManager.PlayerCoins = 150;
        // 150 coins cover the price of 100 and leave 50; the avatar becomes purchased and current,
        // and its current badge replaces the purchased badge.
        World.Click(toggles[2]);
        Assert.Equal(50, GameManager.PlayerCoins);
        Assert.True(GameConfig.instance.miniplayProfiles.profiles[2].isPurchased);
        Assert.Equal(2, GameManager.PlayerAvatarProfile.avatarIndex);
        Assert.Equal("PurchaseAvatar", World.LastEvent().name);
        Assert.Equal(100, World.LastEvent().parameters["price"]);
        Assert.True(toggles[2].currentBadge.activeSelf);
        Assert.False(toggles[2].purchasedBadge.activeSelf);

        // Choosing an avatar already bought costs nothing.
        World.Click(toggles[0]);
        World.Click(toggles[2]);
        Assert.Equal(50, GameManager.PlayerCoins);
        Assert.True(toggles[2].currentBadge.activeSelf);
        // Once another avatar is current, toggle 0 shows the purchased badge instead of the free
        // one.
        Assert.True(toggles[0].purchasedBadge.activeSelf);
        Assert.False(toggles[0].freeBadge.activeSelf);
    }
}
