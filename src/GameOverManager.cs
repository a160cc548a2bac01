/*
 * Drives the end-of-game screen. Start hides the popup and winner slots and begins a loop that
 * keeps an interstitial requested, and DoGameOver hides navigation, records play stats and runs
 * GameOverCoroutine. The coroutine sorts players by total points, fills one GameOverWinner slot
 * per player in that order, and reveals them half a second apart. It then plays win or loss music
 * and animates coins to the user's slot before re-enabling the home and restart buttons. Stats go
 * through GameManager.lechuck only when its API reports ready, with empty result callbacks.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

using LeChuckAPI.Api;

public class GameOverManager : MonoBehaviour {

	private GamePlayManager gameplayManager;
	private List<Player> players;

	private Player winner;

	[Header("Game Over")]
	public GameObject popupContainer;

    public ParticleSystem starParticle;

    /// <summary>
    /// Must hold at least as many entries as there are players, since slots are indexed by sort
    /// position.
    /// </summary>
    public List<GameOverWinner> gameOverWinners;

    public GameObject loseTimerAnimation;

    public GameObject homeButton;
    public GameObject restartButton;

    public ModalVideoBonus modalVideoBonus;

    [Header("Sound")]
    public AudioClip music_win_clip;
    public AudioClip music_loss_clip;

    // Use this for initialization
    void Start () {
		gameplayManager = GamePlayManager.instance;
		players = gameplayManager.players;

		popupContainer.SetActive(false);

		StartCoroutine("CheckForInterstitialCoroutine");

		foreach (GameOverWinner winner in gameOverWinners) {
        	winner.Disable();
        }
	}

	public void DoGameOver() {

		homeButton.gameObject.SetActive(false);
        restartButton.gameObject.SetActive(false);

		if (GameManager.IsLechuckApiReady()) {
            GameManager.lechuck.api.putStat((StatPut put)=> { }, GameManager.lechuckStatPlayEnd, 1);
            GameManager.lechuck.api.putStat((StatPut put)=> { }, GameManager.lechuckStatPlaysTotal, 1);
        }

        StartCoroutine(GameOverCoroutine());
	}

	public IEnumerator GameOverCoroutine() {

        foreach (GameOverWinner winner in gameOverWinners)
        {
            winner.Disable();            
		}

		popupContainer.SetActive(true);

		// Ascending order, so players[0], taken as the winner, has the lowest total; e.g. totals
		// 12, 5, 9 become 5, 9, 12, and place 1 goes to the 5-point player.
		players.Sort(delegate (Player x, Player y) {
			return x.GetTotalPoints().CompareTo(y.GetTotalPoints());
		});

		winner = players[0];

        if ( (winner.isUserPlayer) && (GameManager.IsLechuckApiReady()) ) {
            GameManager.lechuck.api.putStat((StatPut put)=> { }, GameManager.lechuckStatPlaysWon, 1);
            // Only 2-, 3- and 4-player games have a per-count win stat; other counts record just
            // the overall win.
            switch (GameManager.NumSelectedPlayers)
            {
                case 2:
                    GameManager.lechuck.api.putStat((StatPut put) => { }, GameManager.lechuckStatPlays2Won, 1);
                    break;
                case 3:
                    GameManager.lechuck.api.putStat((StatPut put) => { }, GameManager.lechuckStatPlays3Won, 1);
                    break;
                case 4:
                    GameManager.lechuck.api.putStat((StatPut put) => { }, GameManager.lechuckStatPlays4Won, 1);
                    break;
            }
        }

		// Coin auto-refresh is paused during the reveal and restarted only inside the coin
		// animation callback.
		PurseManager.instance.StopAutoRefreshCoins(); 

        int i = 0;
        foreach (Player player in players)
        {
            gameOverWinners[i].SetPlayer(player, i + 1, players.Count);
            i++;
		}

        i = 0;
        foreach (Player player in players)
        {
            gameOverWinners[i].ShowWinner();
            yield return new WaitForSeconds(0.5f);
            i++;
        }

        starParticle.gameObject.SetActive(winner.isUserPlayer);

		GameManager.PlaySound(
            winner.isUserPlayer ? music_win_clip : music_loss_clip 
			);

		yield return new WaitForSeconds(2.0f);
        // The buttons return in this callback, which is invoked once with false when no active
        // slot holds the user player.
        AnimationGiveCoinsToUsers(delegate (bool success) {

            PurseManager.instance.StartAutoRefreshCoins();

            homeButton.gameObject.SetActive(true);
            restartButton.gameObject.SetActive(true);

        });
	}



    /// <summary>
    /// Passes the same callback to every active slot holding the user player; if none matches, it
    /// is invoked with false so the caller still continues.
    /// </summary>
    public void AnimationGiveCoinsToUsers(UnityEngine.Events.UnityAction<bool> callback) {

		bool found = false;

		foreach (GameOverWinner winner in gameOverWinners) {
			if (winner.player != null)
			if (winner.player.isUserPlayer && winner.isActiveAndEnabled) {
				found = true;
				winner.AnimationGiveCoinsToUser(callback);
			}
		}

		if (!found) {
			callback.Invoke(false);
		}
    }


	/// <summary>
	/// Returns the first active slot holding the user player, or null.
	/// </summary>
	public GameOverWinner GetGameOverWinnerPlayer()
    {
        foreach (GameOverWinner winner in gameOverWinners)
        {
            if (winner.player != null)
                if (winner.player.isUserPlayer && winner.isActiveAndEnabled)
                    return winner;
        }
        return null;
    }

	public void OnHomeClick() {
		GameManager.PlaySoundButton();
		GameManager.AutoOpenStore = false;
		SceneManager.LoadScene("HomeScene");
	}

	public void OnReplayClick() {
		GameManager.PlaySoundButton();
        
        Ads.LogReplayGameEvent(GameManager.NumSelectedPlayers);

        if (GameManager.IsLechuckApiReady()) {
            GameManager.lechuck.api.putStat((StatPut put)=> { }, GameManager.lechuckStatPlayStart, 1);
		}
		// LoadGameScene is passed as the ad callback, so the scene change depends on
		// Ads.ShowInterstitialAd invoking it.
		Ads.ShowInterstitialAd(false, LoadGameScene);
    }

    protected void LoadGameScene()
    {
        Loader.instance.Show("GameScene");
    }

	/// <summary>
	/// Every 5 real seconds, unaffected by Time.timeScale, requests a new interstitial when none is
	/// loaded. The first pass always requests one. The loop runs until this component's coroutines
	/// stop.
	/// </summary>
	IEnumerator CheckForInterstitialCoroutine() {
		bool firstLoad = true;
        // Comprovar que l'ad es preloaded
        while (true) {
            if (!Ads.IsInterstitialAdLoaded() || firstLoad) {
                Ads.LoadInterstitialAd();
                firstLoad = false;
            }

            yield return new WaitForSecondsRealtime(5);
        }
    }

}
