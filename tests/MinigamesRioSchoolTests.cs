using System;
using BELMEZA.Minigame;
using UnityEngine;
using Xunit;

/// <summary>
/// The Rio and School minigames in Debug rounds, won and lost from the player's input.
/// </summary>
public class MinigamesRioSchoolTests
{
	static GameStateManager Game { get { return GameStateManager.Instance; } }

	static bool InPlay { get { return MinigameManager.Instance.State == MinigameStates.InPlay; } }

	static void WaitFor(GameRun run, Func<bool> done, float seconds = 15f)
	{
		for (float t = 0; t < seconds && !done(); t += 0.1f) run.Do("wait 0.1");
		Assert.True(done(), "timed out");
	}

	/// <summary>Waits for the interstitial after the minigame and says whether it was won.</summary>
	static bool Won(GameRun run)
	{
		WaitFor(run, () => Game.GameState == GameState.Interstitial);
		return MinigameManager.Instance.currentResults.won;
	}

	/// <summary>Waits for the next minigame of the round to be in play.</summary>
	static void Next(GameRun run)
	{
		WaitFor(run, () => InPlay);
	}

	/// <summary>Repeats the actions while the minigame is in play, at most `times` times.</summary>
	static void WhileInPlay(GameRun run, int times, params string[] actions)
	{
		for (int i = 0; i < times && InPlay; i++) run.Do(actions);
	}

	[Fact]
	public void MaracasIsWonByShakingAndLostByHoldingStill()
	{
		GameRun run = new GameRun();
		run.PlayDebugRound("Rio/MinigameRioMaracas");
		WhileInPlay(run, 150, "tilt 0 1 0", "tilt 0 -1 0");
		Assert.True(Won(run));
		Assert.True(Game.Score > 100);

		Next(run);
		Assert.False(Won(run));
		Assert.Equal(2, Game.Lives);
		Assert.Empty(run.Errors());
	}

	[Fact]
	public void CapoeriaIsWonByTappingEachRingOnceItSparkles_LostByLettingARingGo()
	{
		GameRun run = new GameRun();
		run.PlayDebugRound("Rio/MinigameRioCapoeria");
		Transform sparkles = MinigameManager.Instance.currentMinigame.transform.Find("Indicator/Sparkles");
		for (int i = 0; i < 200 && InPlay; i++) run.Do(sparkles.gameObject.activeInHierarchy ? "tap 0 1" : "wait 0.05");
		Assert.True(Won(run));
		Assert.Equal(100, Game.Score);

		Next(run);
		Assert.False(Won(run));
		Assert.Equal(2, Game.Lives);
		Assert.Empty(run.Errors());
	}
}
