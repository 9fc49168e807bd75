using System;
using BELMEZA.Minigame;
using UnityEngine;
using Xunit;
using static GameRun;

/// <summary>
/// The Winter and Train safety minigames played from the input to a win and, where another branch decides it, a loss.
/// </summary>
public class MinigamesWinterTrainTests
{

	/// <summary>Plays the minigame with the input given while it is in play, then checks the result and the lives.</summary>
	static void Play(GameRun run, Action<MiniGame> input, bool won)
	{
		int lives = Game.Lives, score = Game.Score;
		MiniGame game = MinigameManager.Instance.currentMinigame;
		input(game);
		Assert.Equal(won, run.Won());
		Assert.Equal(won ? lives : lives - 1, Game.Lives);
		Assert.Equal(won, Game.Score > score);
		Assert.Empty(run.Errors());
	}

	static void Repeat(GameRun run, params string[] actions)
	{
		for (int i = 0; i < 12 && InPlay; i++) run.Do(actions);
	}

	[Fact]
	public void AvalancheIsWonByShuttingEveryWindowAndLostByLeavingOneOpen()
	{
		GameRun run = new GameRun();
		run.PlayDebugRound("Winter/MinigameWinterAvalanche");
		Play(run, g => run.Do("tap -6 0", "tap -2 0", "tap 2 0", "tap 6 0"), true);
		run.WaitForPlay();
		Play(run, g => run.Do("tap -6 0"), false);
	}

	[Fact]
	public void CurlingIsWonBySweepingAndLostByStanding()
	{
		GameRun run = new GameRun();
		run.PlayDebugRound("Winter/MinigameWinterCurling");
		Play(run, g => Repeat(run, "drag -8 0 8 0 0.4", "drag 8 0 -8 0 0.4"), true);
		run.WaitForPlay();
		Play(run, g => { }, false);
	}

	[Fact]
	public void CurlingCountsNoJumpBetweenTouches()
	{
		GameRun run = new GameRun();
		run.PlayDebugRound("Winter/MinigameWinterCurling");
		Play(run, g => Repeat(run, "tap -8 0", "tap 8 0"), false);
	}

	[Fact]
	public void CurlingOnAScreenOfUnknownDpiIsWonBySweepingNotByATouch()
	{
		float dpi = Screen.dpi;
		Screen.dpi = 0f;   // what a device that cannot tell reports
		try
		{
			GameRun run = new GameRun();
			run.PlayDebugRound("Winter/MinigameWinterCurling");
			Play(run, g => run.Do("drag 0 0 0.5 0 0.2"), false);
			run.WaitForPlay();
			Play(run, g => Repeat(run, "drag -8 0 8 0 0.4", "drag 8 0 -8 0 0.4"), true);
		}
		finally { Screen.dpi = dpi; }
	}

	[Fact]
	public void YetiIsWonByFlickingEveryBugOff()
	{
		GameRun run = new GameRun();
		run.PlayDebugRound("Winter/MinigameWinterYeti");
		Play(run, g => Repeat(run, "drag -4 0 -4 3 0.2", "drag 0 0 0 3 0.2", "drag 4 0 4 3 0.2"), true);
		run.WaitForPlay();
		Play(run, g => run.Do("drag 0 0 0 0.1 0.2"), false);
	}

	static Vector2 ScreenAt(Vector3 world) { return Camera.main.WorldToScreenPoint(world); }

	[Fact]
	public void YetiBugLetGoAfterHoldingStillOrCutShortByPauseIsPulledOff()
	{
		GameRun run = new GameRun();
		run.PlayDebugRound("Winter/MinigameWinterYeti");
		WinterYetiBug[] bugs = UnityEngine.Object.FindObjectsOfType<WinterYetiBug>();

		// pressed on the edge of a bug, and the game paused before the finger moved
		Vector3 at = bugs[0].transform.position;
		EngineHost.SetPointer(ScreenAt(at + Vector3.up * 0.6f), true);
		run.Do("wait 0.016", "click Btn_Pause");
		Assert.True(bugs[0].Flicked);
		run.Do("click Btn_Resume");
		EngineHost.SetPointer(ScreenAt(at + Vector3.up * 0.6f), false);
		run.Do("wait 0.1");
		Assert.False(float.IsNaN(bugs[0].transform.position.x));

		// dragged away, held still, then let go
		at = bugs[1].transform.position;
		EngineHost.SetPointer(ScreenAt(at), true);
		run.Do("wait 0.0167");
		EngineHost.SetPointer(ScreenAt(at + Vector3.up * 3f), true);
		run.Do("wait 0.3");
		EngineHost.SetPointer(ScreenAt(at + Vector3.up * 3f), false);
		run.Do("wait 0.0167");
		Assert.True(bugs[1].Flicked);

		Play(run, g => Repeat(run, "drag -4 0 -4 3 0.2", "drag 0 0 0 3 0.2", "drag 4 0 4 3 0.2"), true);
	}

	[Fact]
	public void RocketSkiIsWonByTappingTheGatesInOrderNotOutOfOrder()
	{
		GameRun run = new GameRun();
		run.PlayDebugRound("Winter/MinigameWinterRocketSki");
		Play(run, g => run.Do("tap -5 2", "tap 0 0", "tap 5 -2"), true);
		run.WaitForPlay();
		Play(run, g => run.Do("tap 5 -2", "tap 0 0"), false);
	}

	[Fact]
	public void SkatingIsWonByJumpingTheCracksAndLostByNotJumping()
	{
		GameRun run = new GameRun();
		run.PlayDebugRound("Winter/MinigameWinterSkating");
		Play(run, g => {
			Transform crack = g.transform.Find("Crack");
			while (InPlay)
				run.Do(crack.localPosition.x < -0.8f && crack.localPosition.x > -2f ? "tap 0 0" : "wait 0.0167");
		}, true);
		run.WaitForPlay();
		Play(run, g => { }, false);
	}

	[Fact]
	public void YetiWaxingIsWonByStrippingEveryStripAndLostByShortStrokes()
	{
		GameRun run = new GameRun();
		run.PlayDebugRound("Winter/MinigameYetiWaxing");
		Play(run, g => run.Do("drag -6 1.5 -6 -1.5 0.3", "drag -3 1.5 -3 -1.5 0.3", "drag 0 1.5 0 -1.5 0.3", "drag 3 1.5 3 -1.5 0.3", "drag 6 1.5 6 -1.5 0.3"), true);
		run.WaitForPlay();
		Play(run, g => run.Do("drag -6 1 -6 -0.5 0.3", "drag -3 1 -3 -0.5 0.3", "drag 0 1 0 -0.5 0.3", "drag 3 1 3 -0.5 0.3", "drag 6 1 6 -0.5 0.3"), false);
	}

	[Fact]
	public void TrainCrossingIsWonByCountingToTenAndLostByCountingShort()
	{
		GameRun run = new GameRun();
		run.PlayDebugRound("Train/MinigameTrainCrossing");
		Play(run, g => { for (int i = 0; i < 10; i++) run.Do("tap 0 0"); }, true);
		run.WaitForPlay();
		Play(run, g => { for (int i = 0; i < 9; i++) run.Do("tap 0 0"); }, false);
	}

	[Fact]
	public void TrainForcingIsWonByPullingTheLimbsOutOfTheDoors()
	{
		GameRun run = new GameRun();
		run.PlayDebugRound("Train/MiniGameTrainForcing");
		Play(run, g => run.Do("tap -4 1", "tap 0 -2", "tap 4 1"), true);
		run.WaitForPlay();
		Play(run, g => { }, false);
	}

	[Fact]
	public void SeatTemptationIsWonByStandingAndLostByTakingTheSeat()
	{
		GameRun run = new GameRun();
		run.PlayDebugRound("Train/MinigameTrainSafetySeatTemptation");
		Play(run, g => { }, true);
		run.WaitForPlay();
		Play(run, g => run.Do("tap 0 0"), false);
	}

	[Fact]
	public void StayingBehindIsWonByPushingTheBeansBackAndLostWhenOneReachesTheEdge()
	{
		GameRun run = new GameRun();
		run.PlayDebugRound("Train/MinigameTrainSafetyStayingBehind");
		Play(run, g => Repeat(run, "tap -4 0", "tap 0 0", "tap 4 0"), true);
		run.WaitForPlay();
		Play(run, g => { }, false);
	}

	[Fact]
	public void TrainBlockingIsWonByMovingThePeopleOffTheTrack()
	{
		GameRun run = new GameRun();
		run.PlayDebugRound("Train/MiniGameTrainBlocking");
		Play(run, g => run.Do("tap -4 -1", "tap 0 -1", "tap 4 -1"), true);
		run.WaitForPlay();
		Play(run, g => { }, false);
	}

	[Fact]
	public void PlatformPanicIsWonBySwipingInTheCentreAndLostOffIt()
	{
		GameRun run = new GameRun();
		run.PlayDebugRound("Train/MinigameTrainSafetyPlatformPanic");
		Play(run, g => {
			UnityEngine.UI.Slider bar = g.transform.Find("Bar").GetComponent<UnityEngine.UI.Slider>();
			while (InPlay)
				run.Do(Mathf.Abs(bar.value - 0.5f) < 0.1f ? "drag 0 0 0 2 0.05" : "wait 0.0167");
		}, true);
		run.WaitForPlay();
		Play(run, g => run.Do("drag 0 0 0 2 0.05"), false);
	}

	[Fact]
	public void PhonesIsWonByHoldingTheFallingOneBackAndLostByLettingGo()
	{
		GameRun run = new GameRun();
		run.PlayDebugRound("Train/MinigameSafetyPhones");
		Func<MiniGame, string> dropping = g => g.transform.Find("Characters/Phone1").GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Drop") ? "-4" : "4";
		Play(run, g => run.Do("hold " + dropping(g) + " 0 4.5"), true);
		run.WaitForPlay();
		Play(run, g => run.Do("hold " + dropping(g) + " 0 1.5"), false);
	}
}
