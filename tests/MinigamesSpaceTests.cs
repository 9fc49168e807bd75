using System;
using System.Globalization;
using BELMEZA.Minigame;
using UnityEngine;
using Xunit;
using static GameRun;

/// <summary>
/// The Space minigames, each played in a Debug round: won from the player's input, lost without it (or with the wrong one).
/// </summary>
public class MinigamesSpaceTests
{

	static void Drag(GameRun run, Vector2 from, Vector2 to, float seconds = 0.3f)
	{
		run.Do(string.Format(CultureInfo.InvariantCulture, "drag {0} {1} {2} {3} {4}", from.x, from.y, to.x, to.y, seconds));
	}

	/// <summary>Checks the round was won (default score or more, no life lost), then that the next one is lost with no input.</summary>
	static void WonThenLostWithoutInput(GameRun run)
	{
		Assert.True(run.Won());
		Assert.True(Game.Score >= 100);
		Assert.Equal(3, Game.Lives);
		run.WaitForPlay();
		Assert.False(run.Won());
		Assert.Equal(2, Game.Lives);
		Assert.Empty(run.Errors());
	}

	[Fact]
	public void CowAbductionIsWonByDraggingEachRisingCowDown_LostWhenACowReachesTheShip()
	{
		GameRun run = new GameRun();
		run.PlayDebugRound("Space/MinigameSpaceCowAbduction");
		while (InPlay)
		{
			foreach (SpaceAbductionCow cow in UnityEngine.Object.FindObjectsOfType<SpaceAbductionCow>())
				if (cow.State == SpaceAbductionCow.CowState.Floating)
					Drag(run, cow.transform.position, new Vector2(cow.transform.position.x, -4f));
			run.Do("wait 0.1");
		}
		WonThenLostWithoutInput(run);
	}

	[Fact]
	public void CowAbductionFollowsOnlyTheCowInTheBeamAfterACowWasLetGoAndPulledOut()
	{
		GameRun run = new GameRun();
		Game.GameGlobals.Difficulty = 2f;   // three cows: a beam pulls up two, one after the other
		run.ToOverworld();
		run.PlayDebugRound("Space/MinigameSpaceCowAbduction");
		while (InPlay)
		{
			foreach (SpaceAbductionCow cow in UnityEngine.Object.FindObjectsOfType<SpaceAbductionCow>())
				if (cow.State == SpaceAbductionCow.CowState.Floating)
				{
					Drag(run, cow.transform.position, cow.transform.position);   // touched and let go
					Drag(run, cow.transform.position, new Vector2(cow.transform.position.x, -4f));
				}
			run.Do("wait 0.1");
		}
		Assert.True(run.Won());
		Assert.Equal(3, Game.Lives);
		Assert.Empty(run.Errors());
	}

	[Fact]
	public void TeaIsWonByTiltingTheBeanOntoTheTea_LostWhenItGetsAway()
	{
		GameRun run = new GameRun();
		run.PlayDebugRound("Space/MinigameSpaceTea");
		Transform bean = UnityEngine.Object.FindObjectOfType<SpaceTeaCharacter>().transform;
		Transform tea = UnityEngine.Object.FindObjectOfType<SpaceTea>().transform;
		while (InPlay)
		{
			Vector3 towards = (tea.position - bean.position).normalized;
			run.Do(string.Format(CultureInfo.InvariantCulture, "tilt {0} {1} 0", towards.x, towards.y), "wait 0.1");
		}
		run.Do("tilt 0 0 -1");
		WonThenLostWithoutInput(run);
	}

	[Fact]
	public void CountdownIsWonByPressingTheButtonAtZero_LostByPressingItEarly()
	{
		GameRun run = new GameRun();
		MiniGame countdown = run.PlayDebugRound("Space/MinigameSpaceCountdown");
		UnityEngine.UI.Text label = countdown.transform.Find("Countdown/Label").GetComponent<UnityEngine.UI.Text>();
		run.WaitFor(() => label.text == "0");
		run.Do("click Btn_Launch");
		Assert.True(run.Won());
		Assert.True(Game.Score > 100);

		run.WaitForPlay();
		run.Do("click Btn_Launch");
		Assert.False(run.Won());
		Assert.Equal(2, Game.Lives);
		Assert.Empty(run.Errors());
	}

	[Fact]
	public void PhotographyIsWonByTappingAnAlienThroughTheWanderingCamera_LostWhenNoneIsTaken()
	{
		GameRun run = new GameRun();
		run.PlayDebugRound("Space/MinigameSpacePhotography");
		Camera view = UnityEngine.Object.FindObjectOfType<TouchCamera>().camera;
		while (InPlay)
		{
			SpacePhotographyAlien alien = Array.Find(UnityEngine.Object.FindObjectsOfType<SpacePhotographyAlien>(), a => a.GetComponent<CircleCollider2D>().enabled);
			if (alien == null) { run.Do("wait 0.1"); continue; }
			Vector3 seen = Camera.main.ScreenToWorldPoint(view.WorldToScreenPoint(alien.transform.position));
			run.Do(string.Format(CultureInfo.InvariantCulture, "tap {0} {1}", seen.x, seen.y));
		}
		WonThenLostWithoutInput(run);
	}

	/// <summary>Holds (sinks to the planet) while the next bubble comes high and lets go while it comes low, or the opposite.</summary>
	static void MeetBubbles(GameRun run, bool dodge)
	{
		Transform bubbles = MinigameManager.Instance.currentMinigame.transform.Find("Bubbles");
		while (InPlay)
		{
			Transform next = null;
			foreach (Transform b in bubbles)
				if (b.position.x > -1.5f && (next == null || b.position.x < next.position.x)) next = b;
			run.Do(next != null && (next.position.y > 0) == dodge ? "hold 0 -3 0.1" : "wait 0.1");
		}
	}

	[Fact]
	public void AntiGravHurdlesIsWonByDodgingTheBubbles_LostByMeetingOne()
	{
		GameRun run = new GameRun();
		run.PlayDebugRound("Space/MinigameSpaceAntiGravHurdles");
		MeetBubbles(run, true);
		Assert.True(run.Won());
		Assert.Equal(100, Game.Score);

		run.WaitForPlay();
		MeetBubbles(run, false);
		Assert.False(run.Won());
		Assert.Equal(2, Game.Lives);
		Assert.Empty(run.Errors());
	}

	[Fact]
	public void TeleportationIsWonByDraggingEachShownPadToItsPartner_LostWhenTimeRunsOut()
	{
		GameRun run = new GameRun();
		run.PlayDebugRound("Space/MinigameSpaceTeleportation");
		foreach (float y in new[] { 3f, 1f, -1f, -3f })
			Drag(run, new Vector2(-5f, y), new Vector2(5f, y));
		WonThenLostWithoutInput(run);
	}

	[Fact]
	public void SatelliteIsWonByTurningEachPoweredDishOntoTheNext_LostWhenTimeRunsOut()
	{
		GameRun run = new GameRun();
		Transform game = run.PlayDebugRound("Space/MinigameSpaceSatellite").transform;
		string[] chain = { "Sat0", "Sat1", "Sat2", "End" };
		for (int i = 0; i < 3; i++)
		{
			Transform dish = game.Find(chain[i]);
			if (!dish.gameObject.activeSelf) continue;
			Vector3 aim = (game.Find(chain[i + 1]).position - dish.position).normalized;
			Drag(run, dish.position + dish.up * 0.8f, dish.position + aim * 0.8f);
		}
		WonThenLostWithoutInput(run);
	}

	/// <summary>Turns a dish from where it points to the direction given.</summary>
	static void Turn(GameRun run, Transform dish, Vector3 direction)
	{
		Drag(run, dish.position + dish.up * 0.8f, dish.position + direction.normalized * 0.8f);
	}

	[Fact]
	public void SatelliteDishThatLosesPowerStopsPoweringTheDishItHits()
	{
		GameRun run = new GameRun();
		Game.GameGlobals.Difficulty = 2f;   // all three dishes
		run.ToOverworld();
		Transform game = run.PlayDebugRound("Space/MinigameSpaceSatellite").transform;
		Transform sat0 = game.Find("Sat0"), sat1 = game.Find("Sat1"), sat2 = game.Find("Sat2");
		Turn(run, sat0, Vector3.right);
		Turn(run, sat1, Vector3.right);
		Assert.True(sat2.GetComponent<SatelliteReciever>().Powered);

		Turn(run, sat0, Vector3.up);
		run.Do("wait 0.1");
		Assert.False(sat1.GetComponent<SatelliteReciever>().Powered);
		Assert.False(sat2.GetComponent<SatelliteReciever>().Powered);

		Turn(run, sat0, Vector3.right);
		Turn(run, sat2, Vector3.right);
		Assert.True(run.Won());
		Assert.Empty(run.Errors());
	}

	[Fact]
	public void ExtractionIsWonBySwipingEachPolypUp_LostWhenTimeRunsOut()
	{
		GameRun run = new GameRun();
		run.PlayDebugRound("Space/MinigameSpaceExtraction");
		foreach (float x in new[] { -6f, -2f, 2f, 6f })
			Drag(run, new Vector2(x, -2f), new Vector2(x, 1f));
		WonThenLostWithoutInput(run);
	}
}
