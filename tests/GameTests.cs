/*
 * Tests the end of a round and what follows it. EndRound builds a finished GameScene with chosen
 * points. Each test then calls DoGameOver or clicks a button, and advances the simulated clock
 * with Engine.Run or Engine.Frame. It then checks the timed reveal of places, the music, coins,
 * the stats counters and the scene that gets loaded.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class GameTests
{
    // GameScene as a round's end leaves it: the user at userPlace, with the fewest points first.
    static GameOverManager EndRound(int userPlace)
    {
        World.Start();
        World.Load("GameScene");
        var players = GamePlayManager.instance.players;
        for (int i = 0; i < players.Count; i++)
            players[i].cardPoints = new List<int> { i == 0 ? userPlace * 10 - 5 : i * 10 };
        return GamePlayManager.instance.GetComponentInChildren<GameOverManager>();
    }

    static Dictionary<string, int> Stats()
    {
        return GameManager.lechuck.api.stats;
    }

    [Fact]
    public void GameOverRanksShowsPlacesInTurnAndGivesTheUserCoins()
    {
        var gameOver = EndRound(1);
        gameOver.DoGameOver();
        // Disposing the interstitial here lets the final assertion show that the game-over
        // sequence loads one again.
        Ads.DisposeInterstitialAd();
        Assert.False(gameOver.homeButton.activeSelf);
        Assert.Equal(1, Stats()["play_end"]);
        Assert.Equal(1, Stats()["plays_total"]);
        Assert.Equal(1, Stats()["plays_won"]);
        Assert.Equal(1, Stats()["plays_4_won"]);
        var slots = gameOver.gameOverWinners;
        Assert.True(slots[0].player.isUserPlayer);
        Assert.Equal(new[] { "1", "2", "3", "4" }, slots.ConvertAll(s => s.placeText.text));
        Assert.Equal(new[] { "5", "10", "20", "30" }, slots.ConvertAll(s => s.pointsText.text));
        Assert.True(slots[0].gameObject.activeSelf);
        Assert.False(slots[1].gameObject.activeSelf);
        // Half a second, ten frames of 0.05, reveals only the second slot, so places appear one at
        // a time.
        Engine.Run(0.5f);
        Assert.True(slots[1].gameObject.activeSelf);
        Assert.False(slots[2].gameObject.activeSelf);

        Engine.Run(1.6f);
        Assert.True(gameOver.starParticle.gameObject.activeSelf);
        Assert.Equal("music_win", GameManager.instance.audioSource.lastPlayed.name);
        Engine.Run(6);
        // A first place pays 100 coins, and the purse text shows the same amount. The loss test
        // below expects 66 for second place.
        Assert.Equal(100, GameManager.PlayerCoins);
        Assert.Equal("100", PurseManager.instance.coinsText.text);
        Assert.True(gameOver.homeButton.activeSelf);
        Assert.True(gameOver.restartButton.activeSelf);
        Assert.True(Ads.IsInterstitialAdLoaded());
    }

    [Fact]
    public void LossPlaysLossMusicAndGivesASmallerShare()
    {
        var gameOver = EndRound(2);
        gameOver.DoGameOver();
        Engine.Run(2.1f);
        Assert.False(gameOver.starParticle.gameObject.activeSelf);
        Assert.Equal("music_loss", GameManager.instance.audioSource.lastPlayed.name);
        Assert.False(Stats().ContainsKey("plays_won"));
        Engine.Run(6);
        Assert.Equal(66, GameManager.PlayerCoins);
        Assert.True(gameOver.restartButton.activeSelf);
    }

    [Fact]
    public void WithNoUserSlotTheButtonsStillReturn()
    {
        var gameOver = EndRound(1);
        // No player is marked as the user, so nobody is paid, yet the buttons still come back
        // after the sequence.
        GamePlayManager.instance.players[0].isUserPlayer = false;
        gameOver.DoGameOver();
        Engine.Run(5);
        Assert.Equal(0, GameManager.PlayerCoins);
        Assert.True(gameOver.homeButton.activeSelf);
    }

    [Fact]
    public void HomeButtonGoesHomeAndReplayLogsShowsAdThenReloadsTheGame()
    {
        var gameOver = EndRound(1);
        GameManager.AutoOpenStore = true;
        World.Click(gameOver.homeButton.transform);
        // Scene loads are applied at the end of a frame, so one frame must pass before the active
        // scene changes.
        Engine.Frame(0.05f);
        Assert.Equal("HomeScene", SceneManager.GetActiveScene().name);
        Assert.False(GameManager.AutoOpenStore);

        gameOver = EndRound(1);
        World.Click(gameOver.restartButton.transform);
        Assert.Equal("ReplayGame", World.LastEvent().name);
        Assert.Equal(4, World.LastEvent().parameters["numPlayers"]);
        Assert.Equal(1, Stats()["play_start"]);
        Assert.False(CUtils.IsActionAvailable("show_ads", GameConfig.instance.adPeriod));
        Engine.Frame(0.05f);
        Assert.Equal("GameScene", SceneManager.GetActiveScene().name);
        // A different GameOverManager object shows that the old scene was destroyed and a new one
        // built.
        Assert.NotSame(gameOver.gameObject, GamePlayManager.instance.GetComponentInChildren<GameOverManager>().gameObject);
    }

    [Fact]
    public void WastePileTurnsWithTheDirectionOfPlay()
    {
        EndRound(1);
        var pile = GamePlayManager.instance.GetComponentInChildren<WastePileRotation>();
        float z = pile.transform.eulerAngles.z;
        Engine.Run(1);
        // One second adds 45 degrees. After clockwiseTurn is cleared, two seconds take away 90,
        // ending at z - 45. The last argument compares to 2 decimal places.
        Assert.Equal(z + 45, pile.transform.eulerAngles.z, 2);
        GamePlayManager.instance.clockwiseTurn = false;
        Engine.Run(2);
        Assert.Equal(z - 45, pile.transform.eulerAngles.z, 2);
    }
}
