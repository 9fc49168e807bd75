using System;
using BELMEZA.Minigame;
using UnityEngine;
using Xunit;
using static GameRun;

/// <summary>
/// The Rio and School minigames in Debug rounds, won and lost from the player's input.
/// </summary>
public class MinigamesRioSchoolTests
{

	[Fact]
	public void MaracasIsWonByShakingAndLostByHoldingStill()
	{
		GameRun run = new GameRun();
		run.PlayDebugRound("Rio/MinigameRioMaracas");
		run.WhileInPlay(150, "tilt 0 1 0", "tilt 0 -1 0");
		Assert.True(run.Won());
		Assert.True(Game.Score > 100);

		run.WaitForPlay();
		Assert.False(run.Won());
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
		Assert.True(run.Won());
		Assert.Equal(100, Game.Score);

		run.WaitForPlay();
		Assert.False(run.Won());
		Assert.Equal(2, Game.Lives);
		Assert.Empty(run.Errors());
	}

	[Fact]
	public void SambaIsWonByPluckingEveryFeatherUp_LostByLeavingThem()
	{
		GameRun run = new GameRun();
		run.PlayDebugRound("Rio/MinigameRioSamba");
		run.Do("drag -3 -1 -3 1 0.3", "drag 0 -1 0 1 0.3", "drag 3 -1 3 1 0.3");
		Assert.True(run.Won());
		Assert.True(Game.Score > 100);

		run.WaitForPlay();
		run.Do("drag 0 -1 0 -0.5 0.3", "drag 0 1 0 -1 0.3");
		Assert.False(run.Won());
		Assert.Equal(2, Game.Lives);
		Assert.Empty(run.Errors());
	}

	[Fact]
	public void FootballIsWonByTappingTheDotsInOrder_OutOfOrderTapsDoNothing()
	{
		GameRun run = new GameRun();
		run.PlayDebugRound("Rio/MiniGameRioFootball");
		run.Do("tap -4 -2", "tap 0 2", "tap 4 -2");
		Assert.True(run.Won());
		Assert.True(Game.Score > 100);

		run.WaitForPlay();
		run.Do("tap 0 2", "tap 4 -2", "tap -4 -2");
		Assert.True(InPlay);
		Assert.False(run.Won());
		Assert.Equal(2, Game.Lives);
		Assert.Empty(run.Errors());
	}

	[Fact]
	public void TanningIsWonByTurningEachSunbatherOnceItSparkles_LostWhenTwoBurn()
	{
		GameRun run = new GameRun();
		Transform game = run.PlayDebugRound("Rio/MiniGameRioTanning").transform;
		bool[] turned = new bool[3];
		for (int i = 0; i < 300 && InPlay; i++)
		{
			string action = "wait 0.1";
			for (int c = 0; c < 3 && !action.StartsWith("tap"); c++)
				if (!turned[c] && game.Find("Character" + (c + 1) + "/Effects/Sparkle(Clone)").gameObject.activeInHierarchy)
				{
					turned[c] = true;
					action = "tap " + (c * 4 - 4) + " 0";
				}
			run.Do(action);
		}
		Assert.True(run.Won());
		Assert.True(Game.Score > 100);

		run.WaitForPlay();
		Assert.False(run.Won());
		Assert.True(MinigameManager.Instance.currentMinigame.GetTimeRemaining() > 0, "lost to the burns, not the clock");
		Assert.Equal(2, Game.Lives);
		Assert.Empty(run.Errors());
	}

	[Fact]
	public void LostTribeIsWonByDrawingDownTheShownBranch_LostByLeavingTheRiver()
	{
		GameRun run = new GameRun();
		Transform paths = run.PlayDebugRound("Rio/MiniGameRioLostTribe").transform.Find("Paths");
		int shown = 0;
		while (!paths.GetChild(shown).gameObject.activeSelf) shown++;
		run.Do("drag -6 0 6 " + (shown * 2 - 4) + " 0.5");
		Assert.True(run.Won());
		Assert.True(Game.Score > 100);

		run.WaitForPlay();
		run.Do("drag -6 0 0 4.5 0.3");
		Assert.False(InPlay);
		Assert.InRange(MinigameManager.Instance.currentMinigame.transform.Find("Segments").GetChild(0).position.x, -6f, -5.5f);   // the first stroke starts at the finger
		Assert.False(run.Won());
		Assert.Equal(2, Game.Lives);
		Assert.Empty(run.Errors());
	}

	[Fact]
	public void CoffeeIsWonByWorkingEveryControl_LeavingTheCrankLoses()
	{
		GameRun run = new GameRun();
		run.PlayDebugRound("Rio/MinigameRioCoffee");
		run.Do("drag 0 -3 0 2 0.3", "drag 3 -3 3 2 0.3", "tap 6 3", "tap 6 0", "tap 6 -3");
		run.WhileInPlay(6, "drag -3 2 -7 2 0.3", "drag -7 0 -3 0 0.3");
		Assert.True(run.Won());
		Assert.True(Game.Score > 100);

		run.WaitForPlay();
		run.Do("drag 0 -3 0 2 0.3", "drag 3 -3 3 2 0.3", "tap 6 3", "tap 6 0", "tap 6 -3");
		Assert.False(run.Won());
		Assert.Equal(2, Game.Lives);
		Assert.Empty(run.Errors());

		// the crank turned clockwise shows its progress too
		run.WaitForPlay();
		run.Do("drag -7 2 -3 2 0.3");
		Assert.InRange(MinigameManager.Instance.currentMinigame.transform.Find("Crank").GetComponentInChildren<UnityEngine.UI.Image>().fillAmount, 0.1f, 0.9f);
	}

	/// <summary>Issue 3: a lost Sneeze cuts its 2 s post-game delay short once the character's Fail state has played
	/// (Animator normalizedTime past 1, not in transition).</summary>
	[Fact]
	public void SneezeIsWonByTappingFast_ALossEndsWhenTheFailAnimationHasPlayed()
	{
		GameRun run = new GameRun();
		run.PlayDebugRound("School/MinigameSchoolSneeze");
		run.WhileInPlay(60, "tap 0 0");
		Assert.True(run.Won());
		Assert.True(Game.Score > 100);

		run.WaitForPlay();
		run.WaitFor(() => MinigameManager.Instance.State == MinigameStates.PostGameDelay);
		run.Do("wait 0.3");
		Assert.Equal(MinigameStates.PostGameDelay, MinigameManager.Instance.State);
		run.Do("wait 0.4");
		Assert.NotEqual(MinigameStates.PostGameDelay, MinigameManager.Instance.State);
		Assert.False(run.Won());
		Assert.Equal(2, Game.Lives);
		Assert.Empty(run.Errors());
	}

	[Fact]
	public void ExamIsWonByScribblingOverEveryAnswer_HalfTheSheetLoses()
	{
		GameRun run = new GameRun();
		run.PlayDebugRound("School/MinigameSchoolExam");
		run.Do("drag -5 0 5 0 0.3");
		Assert.True(run.Won());
		Assert.True(Game.Score > 100);

		run.WaitForPlay();
		run.Do("drag -5 0 0 0 0.3", "drag -5 0 0 0 0.3");
		Assert.False(run.Won());
		Assert.Equal(2, Game.Lives);
		Assert.Empty(run.Errors());
	}

	/// <summary>Runs down the hallway until the minigame ends: holds (runner down) or lets go (runner up) to leave, or to meet, the row of the next student coming.</summary>
	static void RunTheHallway(GameRun run, bool dodge)
	{
		Transform game = MinigameManager.Instance.currentMinigame.transform, runner = game.Find("Runner");
		while (InPlay)
		{
			float nearest = 99, row = 0;
			foreach (Transform s in game.Find("Obstacles"))
				if (s.position.x > runner.position.x - 1 && s.position.x < nearest) { nearest = s.position.x; row = s.position.y; }
			run.Do((row > 0) == dodge ? "hold 0 0 0.1" : "wait 0.1");
		}
	}

	/// <summary>Issue 3: the Hallway is decided by trigger messages between the runner's and the students' colliders.</summary>
	[Fact]
	public void HallwayIsWonByDodgingEveryStudent_LostByRunningIntoOne()
	{
		GameRun run = new GameRun();
		run.PlayDebugRound("School/MinigameSchoolHallway");
		RunTheHallway(run, true);
		Assert.True(run.Won());
		Assert.Equal(100, Game.Score);

		run.WaitForPlay();
		RunTheHallway(run, false);
		Assert.True(MinigameManager.Instance.currentMinigame.GetTimeRemaining() > 0, "lost to a hit, before the clock ran out");
		Assert.False(run.Won());
		Assert.Equal(2, Game.Lives);
		Assert.Empty(run.Errors());
	}
}
