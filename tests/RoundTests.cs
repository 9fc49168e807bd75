using System;
using System.Linq;
using BELMEZA.Minigame;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static GameRun;

/// <summary>
/// Rounds in the Game scene: minigames won and lost from the input, the interstitial, Faster, pause, game over.
/// </summary>
public class RoundTests
{

	static Animator Life(int i)
	{
		return GameAccessors.Instance.GameInterstitial.transform.Find("Lives").GetChild(i).GetComponent<Animator>();
	}

	static string TotalScoreText()
	{
		return GameAccessors.Instance.GameInterstitial.transform.Find("Txt_TotalScore").GetComponent<Text>().text;
	}

	/// <summary>Loses Pole minigames with a tap until the lives are gone and the extra-life offer is up.</summary>
	static void LoseEveryLife(GameRun run)
	{
		while (Game.Lives > 0)
		{
			run.WaitForPlay();
			run.Do("tap 0 0");
			run.WaitForInterstitial();
		}
		run.WaitFor(() => GameAccessors.Instance.PopupController.gameObject.activeSelf);
	}

	[Fact]
	public void PoleIsWonByWaitingAndLostByATap_TheInterstitialCountsUpAndKillsALife()
	{
		GameRun run = new GameRun();
		run.PlayDebugRound("Winter/MinigameWinterPole");
		run.WaitForInterstitial();
		Assert.Equal(100, Game.Score);
		Assert.Equal(3, Game.Lives);
		Assert.NotEqual("100", TotalScoreText());
		run.Do("wait 0.5");
		Assert.Equal("100", TotalScoreText());

		run.WaitForPlay();
		run.Do("tap 0 0");
		run.WaitForInterstitial();
		Assert.Equal(100, Game.Score);
		Assert.Equal(2, Game.Lives);
		run.Do("wait 0.5");
		Assert.True(Life(2).GetCurrentAnimatorStateInfo(0).IsName("Kill"));
		Assert.True(Life(1).GetCurrentAnimatorStateInfo(0).IsName("Idle"));
		run.WaitFor(() => Game.GameState == GameState.InMinigame);
		Assert.Empty(run.Errors());
	}

	[Fact]
	public void OnADeviceWithADecimalCommaTheInterstitialLivesStandAsTheTableSpacesThem()
	{
		GameRun run = new GameRun();
		var culture = System.Globalization.CultureInfo.CurrentCulture;
		var german = (System.Globalization.CultureInfo)System.Globalization.CultureInfo.InvariantCulture.Clone();   // de-DE's numbers (the build has no culture data)
		german.NumberFormat.NumberDecimalSeparator = ",";
		german.NumberFormat.NumberGroupSeparator = ".";
		System.Globalization.CultureInfo.CurrentCulture = german;
		try { Defs.misc.Init(); }   // as Defs.Awake loads it on the device
		finally { System.Globalization.CultureInfo.CurrentCulture = culture; }

		run.PlayDebugRound("Winter/MinigameWinterPole");
		run.WaitForInterstitial();
		Assert.Equal(new[] { 2.5f, 0f, -2.5f }, new[] { 0, 1, 2 }.Select(i => Life(i).transform.position.x));
		Assert.Empty(run.Errors());
	}

	[Fact]
	public void PenguinIsWonByTappingFastAndLostByNotTapping()
	{
		GameRun run = new GameRun();
		run.PlayDebugRound("Winter/MinigameWinterPenguin");
		for (int i = 0; i < 60 && InPlay; i++) run.Do("tap 0 0");
		run.WaitForInterstitial();
		Assert.True(Game.Score > 100, "an early win scores more than the default");
		Assert.Equal(3, Game.Lives);

		run.WaitForPlay();
		run.WaitForInterstitial();
		Assert.Equal(2, Game.Lives);
		Assert.Empty(run.Errors());
	}

	[Fact]
	public void ExtraLifeOfferWatchedKeepsTheRoundGoing()
	{
		GameRun run = new GameRun();
		run.PlayDebugRound("Winter/MinigameWinterPole");
		LoseEveryLife(run);
		run.Do("click Btn_PopupConfirm");
		run.WaitFor(() => Game.GameState == GameState.InMinigame);
		Assert.Equal(1, Game.Lives);
		run.WaitForPlay();
		Assert.Empty(run.Errors());
	}

	[Fact]
	public void LosingEveryLifeEndsInGameOver_PlayAgainRestarts_ToMapGoesToTheOverworld()
	{
		GameRun run = new GameRun();
		run.PlayDebugRound("Winter/MinigameWinterPole");
		LoseEveryLife(run);
		run.Do("click Btn_PopupCancel");
		Assert.Equal(GameState.GameOver, Game.GameState);
		Transform screen = GameAccessors.Instance.GameOver.transform;
		Assert.True(screen.gameObject.activeInHierarchy);
		Assert.Equal(Game.Score.ToString(), screen.Find("TopHalf/Content/Txt_Score").GetComponent<Text>().text);
		run.Do("wait 3");
		Assert.True(screen.Find("Achievements").gameObject.activeSelf, "the results intro ran to the end");
		Assert.Equal(2, screen.Find("Achievements/Content").childCount);

		run.Do("click Btn_PlayAgain");
		Assert.Equal(3, Game.Lives);
		Assert.Equal(0, Game.Score);
		run.WaitForPlay();
		Assert.False(GameAccessors.Instance.GameOver.gameObject.activeSelf);

		LoseEveryLife(run);
		run.Do("click Btn_PopupCancel", "wait 2");
		Assert.Empty(run.Errors());
		run.Do("click Btn_ToMap");
		run.WaitFor(() => Game.TravelRequest != null);
		int loaded = 0;
		Game.TravelRequest.FinishedLoadingDest += request => loaded++;
		run.WaitFor(() => SceneManager.GetActiveScene().name == "Overworld" && Game.TravelRequest == null);
		Assert.Equal(GameState.Overworld, Game.GameState);
		Assert.Equal(1, loaded);   // the map's loading is told once
	}

	[Fact]
	public void FasterShowsAfterGamesBetweenFasterAndRaisesTheDifficulty()
	{
		GameRun run = new GameRun();
		MiniGame first = run.PlayDebugRound("Winter/MinigameWinterPole");
		float firstTime = first.GetGameTime();
		for (int i = 1; i < Game.GamesBetweenFaster; i++)
		{
			run.Do("tap 0 0");
			run.WaitForPlay();
		}
		run.WaitFor(() => Game.GameState == GameState.Faster);
		Assert.True(GameAccessors.Instance.FasterScreen.gameObject.activeInHierarchy);
		Assert.Equal(Game.DifficultyPerFaster, Game.Difficulty);

		run.WaitForPlay();
		Assert.Equal(GameState.InMinigame, Game.GameState);
		Assert.True(MinigameManager.Instance.currentMinigame.GetGameTime() < firstTime);
		Assert.Empty(run.Errors());
	}

	[Fact]
	public void PauseStopsTheMinigame_ResumeGoesOn_QuitReturnsToTheMap()
	{
		GameRun run = new GameRun();
		MiniGame pole = run.PlayDebugRound("Winter/MinigameWinterPole");
		run.Do("click Btn_Pause");
		Assert.True(Game.paused);
		Assert.Equal(0f, Time.timeScale);
		float left = pole.GetTimeRemaining();
		run.Do("wait 1");
		Assert.Equal(left, pole.GetTimeRemaining());

		run.Do("click Btn_Resume", "wait 0.5");
		Assert.False(Game.paused);
		Assert.Equal(1f, Time.timeScale);
		Assert.True(pole.GetTimeRemaining() < left);

		bool roundEnded = false;
		Observers.game.Listen<GameObserver.RoundComplete>(this, ev => roundEnded = true);
		run.Do("click Btn_Pause", "click Btn_Quit");
		Assert.True(roundEnded);
		Assert.False(Game.paused);
		Assert.Empty(run.Errors());
		run.WaitFor(() => Game.GameState == GameState.Overworld && SceneManager.GetActiveScene().name == "Overworld");
	}

	[Fact]
	public void QuickPlayOnTheMapMixesEveryTheme_AtGameOverKeepGoingGoesOnAfterItsAd_OncePlayAgainAndToMapStay()
	{
		GameRun run = new GameRun().ToOverworld().Do("click Btn_QuickPlay");
		Assert.Equal(RoundType.QuickPlay, MinigameManager.Instance.roundType);
		Assert.Equal(new[] { MinigameType.Extreme, MinigameType.Medieval, MinigameType.Outdoors, MinigameType.Rio, MinigameType.Track, MinigameType.Space,
			MinigameType.Water, MinigameType.Winter, MinigameType.School, MinigameType.Train },
			MinigameManager.Instance.currentMinigameSet.minigames.Select(d => d.type).Distinct());
		run.WaitFor(() => Game.GameState == GameState.GameOver, 120f);
		run.Do("click Btn_KeepGoing");
		run.WaitForPlay();
		Assert.Equal(RoundType.QuickPlay, MinigameManager.Instance.roundType);
		Assert.Equal(1, Game.Lives);
		run.WaitFor(() => Game.GameState == GameState.GameOver, 60f);
		Assert.Null(GameObject.Find("Btn_KeepGoing"));
		run.Do("click Btn_PlayAgain");
		run.WaitForInterstitial();
		Assert.Equal(RoundType.QuickPlay, MinigameManager.Instance.roundType);
		run.WaitFor(() => Game.GameState == GameState.GameOver, 120f);
		run.Do("click Btn_ToMap");
		run.WaitFor(() => Game.GameState == GameState.Overworld && PanelManager.Instance.IsScreenEnabled(PanelID.MapHUD));
		Assert.DoesNotContain(run.Errors(), e => !e.Contains("Leaderboard id has not been provided for round QuickPlay"));
	}
}
