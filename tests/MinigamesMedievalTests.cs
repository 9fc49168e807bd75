using System;
using BELMEZA.Minigame;
using Xunit;
using static GameRun;

/// <summary>
/// The Medieval minigames in Debug rounds, won and lost from the player's input.
/// </summary>
public class MinigamesMedievalTests
{

	[Fact]
	public void JoustingIsWonByTheRightSwipeInTheCentre_TheWrongSwipeIsIgnored_AnEarlySwipeLoses()
	{
		GameRun run = new GameRun();
		run.PlayDebugRound("Medieval/MinigameMedievalJousting");
		run.Do("wait 0.45", "drag -1 0 1 0 0.1");
		Assert.True(run.Won());
		Assert.True(Game.Score > 0);

		run.WaitForPlay();
		run.Do("wait 0.45", "drag 1 0 -1 0 0.1");
		Assert.True(InPlay, "a left swipe is not the lance's swipe");
		Assert.False(run.Won());
		Assert.Equal(2, Game.Lives);

		run.WaitForPlay();
		run.Do("drag -1 0 1 0 0.1");
		Assert.False(InPlay);
		Assert.False(run.Won());
		Assert.Equal(1, Game.Lives);
		Assert.Empty(run.Errors());
	}

	[Fact]
	public void PlagueIsWonByTappingTheRatBackAndLostWhenItReachesThePlayer()
	{
		GameRun run = new GameRun();
		run.PlayDebugRound("Medieval/MinigameMedievalPlague");
		run.WhileInPlay(200, "tap 0 0", "wait 0.1");
		Assert.True(run.Won());
		Assert.Equal(100, Game.Score);

		run.WaitForPlay();
		Assert.False(run.Won());
		Assert.Equal(2, Game.Lives);
		Assert.Empty(run.Errors());
	}

	[Fact]
	public void BlackSmitheryIsWonByHoldingStillAndLostByTilting()
	{
		GameRun run = new GameRun();
		run.PlayDebugRound("Medieval/MiniGameMedievalBlackSmithery");
		Assert.True(run.Won());
		Assert.Equal(100, Game.Score);

		run.WaitForPlay();
		run.Do("tilt 0 1 0");
		Assert.False(run.Won());
		Assert.Equal(2, Game.Lives);
		Assert.Empty(run.Errors());
	}

	[Fact]
	public void BlackSmitheryStopsTheHigherWobbleLoopsWhenTheHandSettles()
	{
		GameRun run = new GameRun();
		run.PlayDebugRound("Medieval/MiniGameMedievalBlackSmithery");
		run.Do("tilt 0 0.5 0", "wait 0.1");
		Assert.True(AudioController.IsPlaying("BlindBlacksmithery_SFX_Gameplay_Nervous Bones_LOOP_3High"));
		run.Do("tilt 0 0.25 0", "wait 0.1");
		Assert.False(AudioController.IsPlaying("BlindBlacksmithery_SFX_Gameplay_Nervous Bones_LOOP_3High"));
		run.Do("tilt 0 0 0", "wait 0.1");
		Assert.True(AudioController.IsPlaying("BlindBlacksmithery_SFX_Gameplay_Nervous Bones_LOOP_1Low"));
		Assert.False(AudioController.IsPlaying("BlindBlacksmithery_SFX_Gameplay_Nervous Bones_LOOP_2Medium"));
		Assert.True(InPlay);
		Assert.True(run.Won());
		Assert.Empty(run.Errors());
	}

	[Fact]
	public void BeastFeedingIsWonByTappingFast()
	{
		GameRun run = new GameRun();
		run.PlayDebugRound("Medieval/MiniGameMedievalBeastFeeding");
		run.WhileInPlay(60, "tap 0 0");
		Assert.True(run.Won());
		Assert.True(Game.Score > 100, "an early win scores more than the default");
		Assert.Equal(3, Game.Lives);
		Assert.Empty(run.Errors());
	}

	[Fact]
	public void PotionIsWonByStirringTheSpoonRound()
	{
		GameRun run = new GameRun();
		run.PlayDebugRound("Medieval/MinigameMedievalPotion");
		run.WhileInPlay(6, "drag 2.5 0 -2.5 0 0.3", "drag -2.5 -2 2.5 -2 0.3");
		Assert.True(run.Won());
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
		run.WhileInPlay(3, "drag 2.8 -0.5 5.2 -0.5 0.3");
		Assert.True(run.Won());
		Assert.True(Game.Score > 100);
		Assert.Empty(run.Errors());
	}

	[Fact]
	public void RescueIsWonByDraggingAlongThePathAndLostByTouchingOffIt()
	{
		GameRun run = new GameRun();
		run.PlayDebugRound("Medieval/MinigameMedievalRescue");
		run.Do("drag -4 0 4 0 0.5");
		Assert.True(run.Won());
		Assert.True(Game.Score > 100);

		run.WaitForPlay();
		run.Do("tap 0 3");
		Assert.False(InPlay);
		Assert.False(run.Won());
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
		Assert.True(run.Won());
		Assert.True(Game.Score > 100);
		Assert.Empty(run.Errors());
	}
}
