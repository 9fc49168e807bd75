using System;
using BELMEZA.Minigame;
using Xunit;

/// <summary>
/// The Medieval minigames in Debug rounds, won and lost from the player's input.
/// </summary>
public class MinigamesMedievalTests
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
	public void JoustingIsWonByTheRightSwipeInTheCentre_TheWrongSwipeIsIgnored_AnEarlySwipeLoses()
	{
		GameRun run = new GameRun();
		run.PlayDebugRound("Medieval/MinigameMedievalJousting");
		run.Do("wait 0.45", "drag -1 0 1 0 0.1");
		Assert.True(Won(run));
		Assert.True(Game.Score > 0);

		Next(run);
		run.Do("wait 0.45", "drag 1 0 -1 0 0.1");
		Assert.True(InPlay, "a left swipe is not the lance's swipe");
		Assert.False(Won(run));
		Assert.Equal(2, Game.Lives);

		Next(run);
		run.Do("drag -1 0 1 0 0.1");
		Assert.False(InPlay);
		Assert.False(Won(run));
		Assert.Equal(1, Game.Lives);
		Assert.Empty(run.Errors());
	}

	[Fact]
	public void PlagueIsWonByTappingTheRatBackAndLostWhenItReachesThePlayer()
	{
		GameRun run = new GameRun();
		run.PlayDebugRound("Medieval/MinigameMedievalPlague");
		WhileInPlay(run, 200, "tap 0 0", "wait 0.1");
		Assert.True(Won(run));
		Assert.Equal(100, Game.Score);

		Next(run);
		Assert.False(Won(run));
		Assert.Equal(2, Game.Lives);
		Assert.Empty(run.Errors());
	}

	[Fact]
	public void BlackSmitheryIsWonByHoldingStillAndLostByTilting()
	{
		GameRun run = new GameRun();
		run.PlayDebugRound("Medieval/MiniGameMedievalBlackSmithery");
		Assert.True(Won(run));
		Assert.Equal(100, Game.Score);

		Next(run);
		run.Do("tilt 0 1 0");
		Assert.False(Won(run));
		Assert.Equal(2, Game.Lives);
		Assert.Empty(run.Errors());
	}

	[Fact]
	public void BeastFeedingIsWonByTappingFast()
	{
		GameRun run = new GameRun();
		run.PlayDebugRound("Medieval/MiniGameMedievalBeastFeeding");
		WhileInPlay(run, 60, "tap 0 0");
		Assert.True(Won(run));
		Assert.True(Game.Score > 100, "an early win scores more than the default");
		Assert.Equal(3, Game.Lives);
		Assert.Empty(run.Errors());
	}

	[Fact]
	public void PotionIsWonByStirringTheSpoonRound()
	{
		GameRun run = new GameRun();
		run.PlayDebugRound("Medieval/MinigameMedievalPotion");
		WhileInPlay(run, 6, "drag 2.5 0 -2.5 0 0.3", "drag -2.5 -2 2.5 -2 0.3");
		Assert.True(Won(run));
		Assert.True(Game.Score > 100);
		Assert.Empty(run.Errors());
	}

	[Fact]
	public void RackIsWonByTurningEveryWheel()
	{
		GameRun run = new GameRun();
		run.PlayDebugRound("Medieval/MinigameMedievalRack");
		run.Do("drag -5.2 -0.5 -2.8 -0.5 0.3", "drag -5.2 -0.5 -2.8 -0.5 0.3");
		Assert.True(InPlay, "the legs still need turning");
		WhileInPlay(run, 3, "drag 2.8 -0.5 5.2 -0.5 0.3");
		Assert.True(Won(run));
		Assert.True(Game.Score > 100);
		Assert.Empty(run.Errors());
	}

	[Fact]
	public void RescueIsWonByDraggingAlongThePathAndLostByTouchingOffIt()
	{
		GameRun run = new GameRun();
		run.PlayDebugRound("Medieval/MinigameMedievalRescue");
		run.Do("drag -4 0 4 0 0.5");
		Assert.True(Won(run));
		Assert.True(Game.Score > 100);

		Next(run);
		run.Do("tap 0 3");
		Assert.False(InPlay);
		Assert.False(Won(run));
		Assert.Equal(2, Game.Lives);
		Assert.Empty(run.Errors());
	}

	[Fact]
	public void DragonManicureIsWonByScrubbingTheWholeClaw()
	{
		GameRun run = new GameRun();
		run.PlayDebugRound("Medieval/MinigameDragonManicure");
		run.Do("drag -1.15 -0.35 1.15 -0.35 0.5");
		Assert.True(InPlay, "half the claw is still painted");
		run.Do("drag 1.15 0.5 -1.15 0.5 0.5");
		Assert.True(Won(run));
		Assert.True(Game.Score > 100);
		Assert.Empty(run.Errors());
	}
}
