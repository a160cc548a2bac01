using UnityEngine;

/// <summary>
/// The game's settings, set in the inspector. Kept across scenes.
/// </summary>
public class GameConfig : MonoBehaviour
{
    public static GameConfig instance;

    [Header("Ads...")]
    // Seconds between two interstitials.
    public int adPeriod = 60;

    [Header("Avatars...")]
    public AvatarProfiles miniplayProfiles = new AvatarProfiles();

    [Header("Prizes...")]
    // The winner's coins; each place below gets a smaller share, and the last place none.
    public int winnerPrizeCoins = 100;

    void Awake()
    {
        instance = this;
        DontDestroyOnLoad(gameObject);
    }
}
