using UnityEngine;
using LeChuckAPI;

/// <summary>
/// The player's state kept in PlayerPrefs, the game's sounds and the portal API. Kept across scenes.
/// </summary>
public class GameManager : MonoBehaviour
{
    public static GameManager instance;

    public static LeChuck lechuck;
    public static string lechuckStatPlayStart = "play_start";
    public static string lechuckStatPlayEnd = "play_end";
    public static string lechuckStatPlaysTotal = "plays_total";
    public static string lechuckStatPlaysWon = "plays_won";
    public static string lechuckStatPlays2Won = "plays_2_won";
    public static string lechuckStatPlays3Won = "plays_3_won";
    public static string lechuckStatPlays4Won = "plays_4_won";

    // Set before HomeScene loads so it opens the profile chooser on arrival.
    public static bool AutoOpenStore;
    public static int NumSelectedPlayers = 4;

    // The player's avatar until one is chosen.
    static AvatarProfile noAvatar = new AvatarProfile { avatarIndex = -1, avatarName = "" };

    [Header("Sound")]
    public AudioSource audioSource;
    public AudioClip buttonClip;
    public AudioClip coinClip;

    void Awake()
    {
        instance = this;
        DontDestroyOnLoad(gameObject);
        lechuck = new LeChuck();
    }

    public static int PlayerCoins
    {
        get { return PlayerPrefs.GetInt("PlayerCoins", 0); }
        set { PlayerPrefs.SetInt("PlayerCoins", value); }
    }

    public static AvatarProfile PlayerAvatarProfile
    {
        get
        {
            int index = PlayerPrefs.GetInt("PlayerAvatar", -1);
            return GameConfig.instance.miniplayProfiles.profiles.Find(p => p.avatarIndex == index) ?? noAvatar;
        }
        set { PlayerPrefs.SetInt("PlayerAvatar", value.avatarIndex); }
    }

    // True until the player has chosen an avatar.
    public static bool IsFirstOpen
    {
        get { return PlayerAvatarProfile.avatarIndex < 0; }
    }

    public static bool IsLechuckApiReady()
    {
        return lechuck != null;
    }

    public static void PlaySound(AudioClip clip)
    {
        instance.audioSource.PlayOneShot(clip);
    }

    public static void PlaySoundButton()
    {
        PlaySound(instance.buttonClip);
    }

    public static void PlaySoundCoin()
    {
        PlaySound(instance.coinClip);
    }
}
