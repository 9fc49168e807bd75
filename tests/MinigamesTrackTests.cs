using System;
using BELMEZA.Minigame;
using UnityEngine;
using Xunit;
using static GameRun;

/// <summary>
/// The Track minigames played from the input to a success or a failure in a Debug round.
/// </summary>
public class MinigamesTrackTests
{

	[Fact]
	public void DynamiteIsWonByDraggingTheRunnerThroughTouchCameraToPassTheBaton()
	{
		GameRun run = new GameRun();
		MiniGame game = run.PlayDebugRound("Track/MinigameTrackDynamite");
		Transform runner = game.GetComponentInChildren<TrackDynamiteCharacter>().transform;
		run.Do("drag -5 -3 3 1 0.5");
		Assert.True(Vector3.Distance(new Vector3(3, 1, 0), runner.position) < 0.01f, "the runner follows the finger");
		Assert.True(run.Won());
		Assert.True(Game.Score > 100);

		run.WaitForPlay();
		run.Do("drag -5 -3 0 -3 0.5");
		run.WaitForInterstitial();
		Assert.Equal(2, Game.Lives);
		Assert.Empty(run.Errors());
	}

	[Fact]
	public void VaultIsWonBySwipingUpWhileTheBarIsInTheCentreAndLostBySwipingEarly()
	{
		GameRun run = new GameRun();
		run.PlayDebugRound("Track/MinigameTrackVault");
		run.Do("wait 0.35", "drag 0 -2 0 2 0.1");
		Assert.True(run.Won());
		Assert.True(Game.Score > 100);

		run.WaitForPlay();
		run.Do("drag 0 -2 0 2 0.1");
		Assert.False(run.Won());
		Assert.Equal(2, Game.Lives);
		Assert.Empty(run.Errors());
	}

	[Fact]
	public void ScissorsIsWonByTappingFastAndLostByNotTapping()
	{
		GameRun run = new GameRun();
		run.PlayDebugRound("Track/MinigameTrackScissors");
		for (int i = 0; i < 40 && InPlay; i++) run.Do("tap 0 0");
		Assert.True(run.Won());
		Assert.True(Game.Score > 100);

		run.WaitForPlay();
		run.WaitForInterstitial();
		Assert.Equal(2, Game.Lives);
		Assert.Empty(run.Errors());
	}

	[Fact]
	public void HurdlesIsWonByJumpingEachHurdleAndLostByRunningIntoOne()
	{
		GameRun run = new GameRun();
		MiniGame game = run.PlayDebugRound("Track/MinigameTrackHurdles");
		Transform runner = game.GetComponentInChildren<HurdleCharacter>().transform;
		foreach (Transform hurdle in game.transform.Find("Track"))
		{
			run.WaitFor(() => runner.position.x > hurdle.position.x - 5f);
			run.Do("tap 0 0");
		}
		Assert.True(run.Won());
		Assert.Equal(100, Game.Score);

		run.WaitForPlay();
		run.WaitForInterstitial();
		Assert.Equal(2, Game.Lives);
		Assert.Empty(run.Errors());
	}

	[Fact]
	public void JavelinIsWonByRunningFromEachShadowAndLostByStandingUnderOne()
	{
		GameRun run = new GameRun();
		MiniGame game = run.PlayDebugRound("Track/MinigameTrackJavelin");
		Transform player = game.transform.Find("Character");
		for (int i = 0; i < 2; i++)
		{
			run.WaitFor(() => game.GetComponentInChildren<JavelinShadow>() != null);
			run.Do(player.position.x > 0 ? "hold -3 -1 0.5" : "hold 3 -1 0.5");
			run.WaitFor(() => game.GetComponentInChildren<JavelinShadow>() == null);
		}
		Assert.True(run.Won());
		Assert.Equal(100, Game.Score);

		run.WaitForPlay();
		run.WaitForInterstitial();
		Assert.Equal(2, Game.Lives);
		Assert.Empty(run.Errors());
	}

	[Fact]
	public void ShoelaceIsWonByDraggingThroughEveryEyeletAndLostByMissingOne()
	{
		GameRun run = new GameRun();
		run.PlayDebugRound("Track/MinigameTrackShoelace");
		run.Do("drag -4 0 4 0 1");
		Assert.True(run.Won());
		Assert.True(Game.Score > 100);

		run.WaitForPlay();
		run.Do("drag -4 0 2 0 1");
		run.WaitForInterstitial();
		Assert.Equal(2, Game.Lives);
		Assert.Empty(run.Errors());
	}

	[Fact]
	public void HammerIsWonBySwingingItRoundAntiClockwiseAndLostBySwingingItClockwise()
	{
		GameRun run = new GameRun();
		run.PlayDebugRound("Track/MinigameTrackHammer");
		for (int i = 0; i < 10 && InPlay; i++) run.Do("drag 1.5 -2.2 1.5 4 0.3");
		Assert.True(run.Won());
		Assert.True(Game.Score > 100);

		run.WaitForPlay();
		for (int i = 0; i < 10; i++) run.Do("drag 1.5 0 1.5 -4 0.3");
		run.WaitForInterstitial();
		Assert.Equal(2, Game.Lives);
		Assert.Empty(run.Errors());
	}
}
