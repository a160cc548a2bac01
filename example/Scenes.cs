// The engine's part, and no more: it builds each scene's objects as its scene file would hold them,
// wires the buttons' persistent listeners, and runs frames from BootScene.
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Main's output covers only the purse: it reads its coins and name texts, whether the more-coins
/// button is active, and the NewAvatarsAvailable parameter of the Animator that Purse adds.
/// </summary>
public static class Scenes
{
    public static void Main()
    {
        Start();
        Engine.Run(6);
        var purse = PurseManager.instance;
        Console.WriteLine("Scene " + SceneManager.GetActiveScene().name + ": purse shows " + purse.coinsText.text + " coins, name '"
            + purse.userNameText.text + "', more coins button " + (purse.moreCoinsButtonGO.activeSelf ? "shown" : "hidden")
            + ", new avatars " + purse.GetComponent<Animator>().GetBool("NewAvatarsAvailable"));
    }

    /// <summary>Opens the Boot scene; the others are built as they load.</summary>
    public static void Start()
    {
        // Subscribed before the first LoadScene, so the load of BootScene itself reaches the
        // handler. The handler stays registered, so each later load of Home or Game builds that
        // scene's objects again.
        SceneManager.sceneLoaded += (scene, mode) =>
        {
            // Names must match exactly; a scene with any other name loads with nothing built.
            if (scene.name == "BootScene") Boot();
            if (scene.name == "HomeScene") Home();
            if (scene.name == "GameScene") Game();
        };
        SceneManager.LoadScene("BootScene");
        Engine.Frame(0.05f);
    }

    static GameObject Add(string name, Transform parent, params Type[] components)
    {
        var go = new GameObject(name, components);
        // A null parent leaves the object at the scene root; worldPositionStays false keeps its
        // local position, rotation and scale instead of adjusting them to hold its world
        // placement.
        if (parent != null)
            go.transform.SetParent(parent, false);
        return go;
    }

    static T Add<T>(string name, Transform parent) where T : Component
    {
        // Gives every UI element a RectTransform along with T, as UI objects in a scene file have,
        // and hands back the component rather than the GameObject.
        return Add(name, parent, typeof(RectTransform), typeof(T)).GetComponent<T>();
    }

    static void Boot()
    {
        var game = new GameObject("GameMaster");
        // Inactive while its components are added and filled, so their Awake calls wait for
        // SetActive(true) below; by then GameManager's sound fields and GameConfig's profiles are
        // already set.
        game.SetActive(false);
        var config = game.AddComponent<GameConfig>();
        string[] names = { "Ace", "Blaze", "Comet", "Dusk" };
        int[] prices = { 0, 0, 100, 250 };
        for (int i = 0; i < names.Length; i++)
            config.miniplayProfiles.profiles.Add(new AvatarProfile { avatarIndex = i, avatarName = names[i], price = prices[i] });
        var manager = game.AddComponent<GameManager>();
        manager.audioSource = game.AddComponent<AudioSource>();
        manager.buttonClip = new AudioClip { name = "button" };
        manager.coinClip = new AudioClip { name = "coin" };
        game.AddComponent<GameMaster>();
        game.AddComponent<Loader>();
        game.AddComponent<Ads>();
        game.SetActive(true);
        // Added after GameMaster is active, so when BootScene's Awake runs, the instances set in
        // the other components' Awake are already in place.
        new GameObject("BootScene").AddComponent<BootScene>();
    }

    static PurseManager Purse(Transform parent)
    {
        var go = Add("Purse", parent, typeof(RectTransform));
        // Inactive until every reference is set, so PurseManager's Awake and OnEnable see a filled
        // component.
        go.SetActive(false);
        var purse = go.AddComponent<PurseManager>();
        // Main reads the NewAvatarsAvailable parameter from this Animator.
        go.AddComponent<Animator>();
        purse.debug = true;
        purse.avatarImage = Add<Image>("Avatar", go.transform);
        purse.avatarPortrait = purse.avatarImage.gameObject;
        purse.userNameText = Add<Text>("UserName", go.transform);
        purse.coinsText = Add<Text>("Coins", go.transform);
        purse.coinsIcon = Add<Image>("CoinsIcon", go.transform);
        purse.coinsIcon.transform.position = new Vector3(300, 500, 0);
        purse.giveCoinsObject = Add<Image>("GiveCoins", go.transform).gameObject;
        purse.giveCoinsObject.SetActive(false);
        purse.moreCoinsButtonGO = Add<Button>("MoreCoins", go.transform).gameObject;
        // This button is not kept on the purse; its click reaches the purse only through this
        // listener.
        Add<Button>("AvatarButton", go.transform).onClick.AddListener(purse.OnAvatarClick);
        go.SetActive(true);
        return purse;
    }

    static void Home()
    {
        var root = Add("HomeScene", null, typeof(RectTransform));
        root.SetActive(false);
        var home = root.AddComponent<HomeScene>();
        Purse(root.transform);
        var modal = Add<ModalVideo>("ModalVideo", root.transform);
        modal.panel = Add("Panel", modal.transform, typeof(RectTransform));
        modal.watchButton = Add<Button>("Watch", modal.panel.transform);
        modal.panel.SetActive(false);
        home.profileChooser = Add("ProfileChooser", root.transform, typeof(RectTransform));
        // One toggle per profile, so HomeScene.Start and RefreshBadges, which index profiles by
        // toggle position, stay inside the list.
        home.avatarToggles = new AvatarToggle[GameConfig.instance.miniplayProfiles.profiles.Count];
        for (int i = 0; i < home.avatarToggles.Length; i++)
        {
            // Each toggle carries a Button because HomeScene.Start fetches it with
            // GetComponent<Button>() to add the ChooseAvatar listener; without one that call gives
            // null and Start throws.
            var toggle = Add("Avatar" + i, home.profileChooser.transform, typeof(RectTransform), typeof(Button), typeof(AvatarToggle)).GetComponent<AvatarToggle>();
            toggle.freeBadge = Add("Free", toggle.transform, typeof(RectTransform));
            toggle.purchasedBadge = Add("Purchased", toggle.transform, typeof(RectTransform));
            toggle.currentBadge = Add("Current", toggle.transform, typeof(RectTransform));
            home.avatarToggles[i] = toggle;
        }
        // Hidden until ShowProfileChooser, which HomeScene.Start calls when
        // GameManager.AutoOpenStore is set.
        home.profileChooser.SetActive(false);
        root.SetActive(true);
    }

    static void Game()
    {
        var root = Add("GameScene", null, typeof(RectTransform));
        root.SetActive(false);
        var gameplay = root.AddComponent<GamePlayManager>();
        // One Player per selected player, 4 by default; only Player0 is the user's.
        for (int i = 0; i < GameManager.NumSelectedPlayers; i++)
        {
            var player = Add<Player>("Player" + i, root.transform);
            player.isUserPlayer = i == 0;
            gameplay.players.Add(player);
        }
        Add<WastePileRotation>("WastePile", root.transform);
        Purse(root.transform);

        var gameOver = Add<GameOverManager>("GameOver", root.transform);
        gameOver.popupContainer = Add("Popup", gameOver.transform, typeof(RectTransform));
        gameOver.starParticle = Add("Stars", gameOver.popupContainer.transform, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
        gameOver.gameOverWinners = new System.Collections.Generic.List<GameOverWinner>();
        for (int i = 0; i < 4; i++)
        {
            var slot = Add<GameOverWinner>("Winner" + i, gameOver.popupContainer.transform);
            slot.placeText = Add<Text>("Place", slot.transform);
            slot.pointsText = Add<Text>("Points", slot.transform);
            slot.coinsObject = Add<Image>("Coins", slot.transform).gameObject;
            slot.coinsObject.SetActive(false);
            gameOver.gameOverWinners.Add(slot);
        }
        gameOver.loseTimerAnimation = Add("LoseTimer", gameOver.popupContainer.transform, typeof(RectTransform));
        gameOver.homeButton = Add("Home", gameOver.popupContainer.transform, typeof(RectTransform), typeof(Button));
        // Listeners added before the root is activated are already in place when the scene's
        // scripts first run.
        gameOver.homeButton.GetComponent<Button>().onClick.AddListener(gameOver.OnHomeClick);
        gameOver.restartButton = Add("Replay", gameOver.popupContainer.transform, typeof(RectTransform), typeof(Button));
        gameOver.restartButton.GetComponent<Button>().onClick.AddListener(gameOver.OnReplayClick);
        gameOver.modalVideoBonus = Add<ModalVideoBonus>("ModalVideoBonus", root.transform);
        gameOver.music_win_clip = new AudioClip { name = "music_win" };
        gameOver.music_loss_clip = new AudioClip { name = "music_loss" };
        root.SetActive(true);
    }
}
