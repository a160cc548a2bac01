/*
 * Drives the purse panel: a coin counter that counts toward GameManager.PlayerCoins, the player's
 * avatar and name, a new-avatars flag, and a more-coins button tied to rewarded video ads. Awake
 * publishes the component through the static instance, and OnEnable resets state and starts
 * polling coroutines by name so the named ones can later be stopped by name. RefreshCoins is the
 * single entry to the counting coroutine, and isRefreshingCoins and refreshCoinsCallback are the
 * state it shares with the auto refresh and Start. AnimationAddCoinsToPurseCoroutine flies coin
 * copies to the icon and then refreshes the counter.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using System.Collections;

public class PurseManager : MonoBehaviour
{
    public bool debug;
    [Header("Avatar...")]
    public Image avatarImage;
    public GameObject avatarPortrait;
    public Text userNameText;

    [Header("Coins amount...")]
    public Text coinsText;
    public Image coinsIcon;

    public GameObject giveCoinsObject;

    [Header("More coins...")]
    public GameObject moreCoinsButtonGO;

    [Header("Do not set...")]
    public ModalVideo modalVideo;
    public bool videoRewardAvailable;
    public AvatarProfile playerAvatarProfile;
    /// <summary>
    /// The number shown on screen; it lags behind GameManager.PlayerCoins while a count is running.
    /// </summary>
    public int currentCoinsAmount;
    
    [HideInInspector]
    public static PurseManager instance;

    UnityAction refreshCoinsCallback;
    GameConfig gameConfig;
    /// <summary>
    /// -1 means no avatar is displayed yet, which makes the avatar check load one on its next pass.
    /// </summary>
    int currentAvatarProfileIndex = -1;
    bool isRefreshingCoins;

    /// <summary>
    /// Number of flying coin copies per add-coins animation and the real-time gap between spawns;
    /// the defaults give 10 coins over one second.
    /// </summary>
    public int coinsIterations = 10;
    public float coinAnimationGap = 0.1f;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        gameConfig = GameConfig.instance;
        playerAvatarProfile = GameManager.PlayerAvatarProfile;

        // Start runs after the first OnEnable, whose refresh may already be counting; skipping the
        // reset here keeps that count from being cut short.
        if (!isRefreshingCoins)
        {
            currentCoinsAmount = GameManager.PlayerCoins;
            coinsText.text = currentCoinsAmount.ToString();
        }
        
        //... check for modal video
        var hs = GetComponentInParent<HomeScene>();
        if (hs != null)
        {
            modalVideo = hs.GetComponentInChildren<ModalVideo>();
            if (modalVideo != null)
            {
                // Setup the MORE COINS button
                Button btn = moreCoinsButtonGO.GetComponent<Button>();
                // Start runs once per component, so this listener is added only once even though
                // OnEnable can run many times.
                btn.onClick.AddListener(OnMoreCoinsClick);
            }
            else
            {
                Debug.LogWarning("No modal video found");
            }
        }
    }

    void OnEnable()
    {
        currentAvatarProfileIndex = -1;
        isRefreshingCoins = false;

        currentCoinsAmount = GameManager.PlayerCoins;
        coinsText.text = currentCoinsAmount.ToString();

        // Started by name, which Unity requires for StopCoroutine by name to find them.
        StartCoroutine("CheckForPlayerChangesCoroutine");
        StartCoroutine("CheckForFirstAvatarCoroutine");
        StartCoroutine("CheckForVideoRewardChangesCoroutine");
        StartAutoRefreshCoins();
        // Passing true also recomputes the affordable avatar profiles before counting.
        RefreshCoins(null, true);
    }

    IEnumerator CheckForFirstAvatarCoroutine()
    {
        while (true)
        {
            playerAvatarProfile = GameManager.PlayerAvatarProfile;
            if (playerAvatarProfile.avatarIndex < 0)
            {
                yield return new WaitForSecondsRealtime(0.5f);
            }
            else
            {
                // Fires Show once, on the first poll that finds an avatar index of 0 or more; the
                // loop then ends.
                GetComponent<Animator>().SetTrigger("Show");
                break;
            }
        }
    }

    /// <summary>
    /// Does nothing while the component is inactive or disabled, and in that case the callback
    /// never runs. Otherwise any count in progress is stopped and restarted from the displayed
    /// value, and the stopped count's callback is replaced without being called.
    /// </summary>
    public void RefreshCoins(UnityAction callback = null, bool recalculateAffordable = false)
    {
        if (isActiveAndEnabled)
        {
            if (recalculateAffordable && GameConfig.instance != null)
            {
                GameConfig.instance.miniplayProfiles.GetAffordableProfiles();
            }

            // Cleared before the restart because the stopped coroutine never reaches its own
            // reset, and the new coroutine only counts when the flag is false.
            isRefreshingCoins = false;
            refreshCoinsCallback = callback;
            StopCoroutine("RefreshCoinsCoroutine");
            StartCoroutine("RefreshCoinsCoroutine");
        }
    }

    public void StartAutoRefreshCoins()
    {
        StartCoroutine("AutoRefreshCoinsCoroutine");
    }

    public void StopAutoRefreshCoins()
    {
        StopCoroutine("AutoRefreshCoinsCoroutine");
    }

    /// <summary>
    /// Requests a refresh about every two seconds of real time, skipping any moment when a count is
    /// already running so it neither restarts that count nor drops its callback.
    /// </summary>
    IEnumerator AutoRefreshCoinsCoroutine()
    {
        while (true)
        {
            yield return new WaitForSecondsRealtime(1f);
            if (!isRefreshingCoins)
            {
                RefreshCoins();
            }
            yield return new WaitForSecondsRealtime(1f);
        }
    }

    IEnumerator RefreshCoinsCoroutine()
    {
        if (!isRefreshingCoins)
        {
            isRefreshingCoins = true;

            if (refreshCoinsCallback != null)
            {
                if (debug)
                {
                    Debug.Log("PurseManager: Checking coins... with callback!");
                }
            }
            else
            {
                if (debug)
                {
                    Debug.Log("PurseManager: Checking coins...");
                }
            }

            coinsText.text = currentCoinsAmount.ToString();
            int newCoinsAmount = GameManager.PlayerCoins;
            int step = 1;
            int maxIterations = 100;

            // The direction is fixed at the start because newCoinsAmount is read only once per
            // count.
            bool isPositive = newCoinsAmount > currentCoinsAmount;

            if (debug)
            {
                Debug.Log("PurseManager: CurrentCoins " + currentCoinsAmount + " / NewCoins " + newCoinsAmount);
            }

            // Each pass moves a fifth of the remaining gap, truncated toward zero, and always at
            // least 1 in the right direction. From 100 to 200 the steps go 20, 16, 12, 10, 8 and
            // so on down to 1. Each pass waits 0.1 s; the 100-pass cap ends the loop, after which
            // the value snaps to the target.
            while (newCoinsAmount != currentCoinsAmount && maxIterations > 0)
            {
                maxIterations--;
                step = (newCoinsAmount - currentCoinsAmount) / 5;

                if (isPositive && step == 0)
                {
                    step = 1;
                }
                if (!isPositive && step == 0)
                {
                    step = -1;
                }

                currentCoinsAmount += step;

                if (debug)
                {
                    Debug.Log("PurseManager: Iteration " + maxIterations + ": Step " + step + " / CurrentCoins: " + currentCoinsAmount);
                }

                coinsText.text = currentCoinsAmount.ToString();

                yield return new WaitForSecondsRealtime(0.1f);
            }

            currentCoinsAmount = newCoinsAmount;
            coinsText.text = currentCoinsAmount.ToString();
            
            // The callback fires after a short pause, once the final value is on screen.
            if (refreshCoinsCallback != null)
            {
                yield return new WaitForSecondsRealtime(0.2f);
                refreshCoinsCallback();

                if (debug)
                {
                    Debug.Log("PurseManager: Checking coins completed... with callback!");
                }
            }
            else
            {
                if (debug)
                {
                    Debug.Log("PurseManager: Checking coins completed...");
                }
            }


            // Resetting these lets the auto refresh and Start treat the counter as idle again.
            isRefreshingCoins = false;
            refreshCoinsCallback = null;
            yield return null;
        }
    }

    IEnumerator CheckForPlayerChangesCoroutine()
    {
        while (true)
        {
            //... check player avatar
            if (GameManager.IsFirstOpen || playerAvatarProfile == null || currentAvatarProfileIndex != GameManager.PlayerAvatarProfile.avatarIndex)
            {
                playerAvatarProfile = GameManager.PlayerAvatarProfile;
                Sprite sp = playerAvatarProfile.LoadAvatarSprite();
                if (sp)
                {
                    if (GameManager.IsFirstOpen || playerAvatarProfile.isPurchased)
                    {
                        avatarImage.sprite = sp;
                        currentAvatarProfileIndex = playerAvatarProfile.avatarIndex;
                    }
                }

                userNameText.text = playerAvatarProfile.avatarName;
            }

            //... check if new items
            if (GameConfig.instance != null && GameConfig.instance.miniplayProfiles.affordableProfilesCount > 0)
            {
                GetComponent<Animator>().SetBool("NewAvatarsAvailable", true);
            }
            else
            {
                GetComponent<Animator>().SetBool("NewAvatarsAvailable", false);
            }

            //... wait
            yield return new WaitForSecondsRealtime(0.5f);
        }
    }

    IEnumerator CheckForVideoRewardChangesCoroutine()
    {
        while (true)
        {
            // Every four seconds, requests a rewarded video ad if none is ready, then shows the
            // more-coins button only when an ad is ready and the active scene is named HomeScene.
            if (!Ads.IsRewardedVideoAvailable())
            {
                Ads.LoadRewardedVideoAd(null, false);
            }

            videoRewardAvailable = Ads.IsRewardedVideoAvailable();

            if (videoRewardAvailable && SceneManager.GetActiveScene().name == "HomeScene")
            {
                moreCoinsButtonGO.SetActive(true);
            }
            else
            {
                moreCoinsButtonGO.SetActive(false);
            }

            yield return new WaitForSecondsRealtime(4f);
        }
    }

    public void OnAvatarClick()
    {
        GameManager.PlaySoundButton();
        // Outside HomeScene, sets the auto-open flag and loads that scene instead of opening the
        // chooser directly; inside HomeScene, it relies on a HomeScene parent being present.
        if (SceneManager.GetActiveScene().name != "HomeScene")
        {
            GameManager.AutoOpenStore = true;
            SceneManager.LoadScene("HomeScene");
        }
        else
        {
            var hs = GetComponentInParent<HomeScene>();
            hs.ShowProfileChooser();
        }
    }

    void OnMoreCoinsClick()
    {
        if (modalVideo != null)
        {
            GameManager.PlaySoundButton();
            modalVideo.OpenModal();
        }
    }

    /// <summary>
    /// Spawns coinsIterations copies of gcObject (the panel's own giveCoinsObject when null) at its
    /// position. Each copy tweens to the coin icon over one second, plays a coin sound and is
    /// destroyed on arrival. The counter is then refreshed, and callback receives true once
    /// counting ends; the final one-second wait does not delay that.
    /// </summary>
    public IEnumerator AnimationAddCoinsToPurseCoroutine(UnityAction<bool> callback, GameObject gcObject = null)
    {
        if (gcObject == null)
        {
            gcObject = this.giveCoinsObject;
        }

        for (int i = 0; i < coinsIterations; i++)
        {
            GameObject giveCoinsObject = Instantiate(gcObject);
            // Passing true keeps the copy's world position while it is reparented under the panel.
            giveCoinsObject.transform.SetParent(this.gameObject.transform, true);
            giveCoinsObject.transform.position = gcObject.transform.position;
            giveCoinsObject.SetActive(true);

            LeanTween.move(giveCoinsObject, coinsIcon.transform.position, 1.0f).setOnComplete(GameManager.PlaySoundCoin).setEaseOutExpo().setDestroyOnComplete(true);
            LeanTween.scale(giveCoinsObject, Vector3.one, 1f).setEaseInOutBounce();

            yield return new WaitForSecondsRealtime(coinAnimationGap);
        }

        RefreshCoins(() => {
            if (callback != null) callback(true);
        }, true);
        yield return new WaitForSecondsRealtime(1.0f);
    }

    public bool triggerAddCoinsAnimation;

    /// <summary>
    /// Ticking triggerAddCoinsAnimation in the inspector plays the animation once, and the flag
    /// clears itself.
    /// </summary>
    void Update()
    {
        if (triggerAddCoinsAnimation)
        {
            triggerAddCoinsAnimation = false;
            PlayDebugAnimationAddCoins();
        }
    }

    void PlayDebugAnimationAddCoins()
    {
        StartCoroutine(AnimationAddCoinsToPurseCoroutine(null));
    }

}
