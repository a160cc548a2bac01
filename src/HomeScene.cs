using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The home scene: opens the profile chooser, sets its badges, and buys and chooses avatars.
/// </summary>
public class HomeScene : MonoBehaviour
{
    public GameObject profileChooser;
    // One toggle per avatar, in the order of GameConfig's profiles.
    public AvatarToggle[] avatarToggles;

    void Start()
    {
        var profiles = GameConfig.instance.miniplayProfiles.profiles;
        for (int i = 0; i < avatarToggles.Length; i++)
        {
            AvatarProfile profile = profiles[i];
            avatarToggles[i].GetComponent<Button>().onClick.AddListener(() => ChooseAvatar(profile));
        }

        // PurseManager.OnAvatarClick sets the flag before it loads this scene.
        if (GameManager.AutoOpenStore)
        {
            ShowProfileChooser();
        }
    }

    public void ShowProfileChooser()
    {
        profileChooser.SetActive(true);
        RefreshBadges();
        Ads.LogOpenAvatarPanelEvent();
    }

    void RefreshBadges()
    {
        var profiles = GameConfig.instance.miniplayProfiles.profiles;
        int current = GameManager.PlayerAvatarProfile.avatarIndex;
        for (int i = 0; i < avatarToggles.Length; i++)
        {
            avatarToggles[i].SetFreeBadge(profiles[i].price == 0);
            avatarToggles[i].SetPurchasedBadge(profiles[i].isPurchased);
            avatarToggles[i].SetCurrentBadge(profiles[i].avatarIndex == current);
        }
    }

    /// <summary>
    /// Buys the avatar when it is not purchased yet, if the player can afford it, then makes it the
    /// player's avatar. One the player can't afford is refused and nothing changes.
    /// </summary>
    public void ChooseAvatar(AvatarProfile profile)
    {
        GameManager.PlaySoundButton();
        if (!profile.isPurchased)
        {
            if (profile.price > GameManager.PlayerCoins)
                return;
            GameManager.PlayerCoins -= profile.price;
            profile.isPurchased = true;
            Ads.LogPurchaseAvatarEvent(profile.avatarIndex, profile.price);
        }
        GameManager.PlayerAvatarProfile = profile;
        RefreshBadges();
        PurseManager.instance.RefreshCoins(null, true);
    }
}
