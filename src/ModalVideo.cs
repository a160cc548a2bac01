using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Offers coins for watching a rewarded video. It sits on an active object so the purse can find
/// it; the panel under it is what opens.
/// </summary>
public class ModalVideo : MonoBehaviour
{
    public GameObject panel;
    public Button watchButton;
    public int rewardCoins = 50;

    void Start()
    {
        watchButton.onClick.AddListener(OnWatchClick);
    }

    public void OpenModal()
    {
        panel.SetActive(true);
    }

    void OnWatchClick()
    {
        GameManager.PlaySoundButton();
        Ads.ShowRewardedVideoAd(OnVideoRewarded);
    }

    void OnVideoRewarded()
    {
        GameManager.PlayerCoins += rewardCoins;
        Ads.LogUserGetCoinsEvent("video");
        panel.SetActive(false);
        PurseManager.instance.RefreshCoins(null, true);
    }
}
