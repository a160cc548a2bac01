using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// One slot of the game-over ranking: a player's place and points, and the user's prize.
/// </summary>
public class GameOverWinner : MonoBehaviour
{
    public Player player;
    public Text placeText;
    public Text pointsText;
    // The coin that flies from this slot to the purse.
    public GameObject coinsObject;

    int place;
    int playersCount;

    public void Disable()
    {
        gameObject.SetActive(false);
    }

    public void SetPlayer(Player player, int place, int playersCount)
    {
        this.player = player;
        this.place = place;
        this.playersCount = playersCount;
        placeText.text = place.ToString();
        pointsText.text = player.GetTotalPoints().ToString();
    }

    public void ShowWinner()
    {
        gameObject.SetActive(true);
    }

    /// <summary>
    /// The winner gets GameConfig's prize, each place below a smaller share and the last place none;
    /// the purse then counts them in and calls the callback.
    /// </summary>
    public void AnimationGiveCoinsToUser(UnityAction<bool> callback)
    {
        GameManager.PlayerCoins += GameConfig.instance.winnerPrizeCoins * (playersCount - place) / (playersCount - 1);
        PurseManager.instance.StartCoroutine(PurseManager.instance.AnimationAddCoinsToPurseCoroutine(callback, coinsObject));
    }
}
