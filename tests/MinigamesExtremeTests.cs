using System;
using System.Linq;
using BELMEZA.Minigame;
using UnityEngine;
using Xunit;
using static GameRun;

/// <summary>
/// The Extreme minigames played through a Debug round: the player's input wins them, the wrong (or no) input loses them.
/// </summary>
public class MinigamesExtremeTests
{

	/// <summary>Waits for the end of the minigame in play, checks whether it was won, and waits for the next one.</summary>
	static void Ends(GameRun run, bool won)
	{
		Assert.Equal(won, run.Won());
		run.WaitForPlay();
	}

	[Fact]
	public void AnvilIsWonByTappingFastAndLostByNotTapping()
	{
		GameRun run = new GameRun();
		run.PlayDebugRound("Extreme/MiniGameExtremeAnvil");
		for (int i = 0; i < 40 && InPlay; i++) run.Do("tap 0 0");
		Ends(run, true);
		Assert.True(Game.Score > 100, "an early win scores more than the default");
		Ends(run, false);
		Assert.Equal(2, Game.Lives);
		Assert.Empty(run.Errors());
	}

	[Fact]
	public void ParkourIsWonByJumpingEveryTrapAndLostInTheLastOrTheFirstTrap()
	{
		GameRun run = new GameRun();
		run.Do("seed 1").PlayDebugRound("Extreme/MinigameExtremeParkour");
		for (int round = 0; round < 2; round++)
		{
			Transform level = MinigameManager.Instance.currentMinigame.transform.Find("Level");
			Transform runner = level.Find("Character");
			float lastTrap = level.Cast<Transform>().Where(p => p.name.StartsWith("ParkourTrap")).Max(p => p.position.x);
			while (InPlay)
			{
				bool trapAhead = false;
				foreach (Transform part in level)
					trapAhead |= part.name.StartsWith("ParkourTrap") && part.position.x - runner.position.x is > 0.5f and < 1f && (round == 1 || part.position.x < lastTrap);
				run.Do(trapAhead ? "tap 0 0" : "wait 0.0167");
			}
			Ends(run, round == 1);
		}
		Assert.Equal(100, Game.Score);
		Ends(run, false);
		Assert.Equal(1, Game.Lives);
		Assert.Empty(run.Errors());
	}

	[Fact]
	public void SurfingIsWonBySteeringIntoFreeLanesAndLostByDriftingAshore()
	{
		GameRun run = new GameRun();
		Transform game = run.PlayDebugRound("Extreme/MinigameExtremeSurfing").transform;
		Transform surfer = game.Find("Surfer"), obstacles = game.Find("Obstacles");
		float lane = -1f, y = surfer.position.y, t = Time.time;
		while (InPlay)
		{
			// Keep to a lane (-3, -1 or 1) with nothing coming close in it, the nearest one; hold to sink, let go to rise.
			Func<float, bool> free = l => {
				foreach (Transform o in obstacles)
					if (Mathf.Abs(o.position.y - l) < 0.5f && o.position.x - surfer.position.x is > -1.5f and < 9f) return false;
				return true;
			};
			if (!free(lane))
				foreach (float l in new[] { lane - 2f, lane + 2f, lane - 4f, lane + 4f })
					if (l is >= -3f and <= 1f && free(l)) { lane = l; break; }
			float speed = (surfer.position.y - y) / (Time.time - t);
			y = surfer.position.y; t = Time.time;
			run.Do(speed > Mathf.Clamp(4f * (lane - y), -6f, 6f) ? "hold 0 0 0.05" : "wait 0.05");
		}
		Ends(run, true);
		Assert.Equal(100, Game.Score);
		Ends(run, false);
		Assert.Equal(2, Game.Lives);
		Assert.Empty(run.Errors());
	}

	[Fact]
	public void VolcanoIsWonByDrawingThePathAndLostByTouchingOffIt()
	{
		GameRun run = new GameRun();
		run.PlayDebugRound("Extreme/MinigameExtremeVolcano");
		run.Do("drag -6 0 6.5 0 1");
		Ends(run, true);
		Assert.True(Game.Score > 100, "an early win scores more than the default");
		run.Do("drag -6 0 0 3 0.5");
		Assert.False(InPlay, "touching off the path fails at once");
		Ends(run, false);
		Assert.Equal(2, Game.Lives);
		Assert.Empty(run.Errors());
	}

	[Fact]
	public void RampIsWonByTurningEveryPieceStraightAndLostByLeavingThem()
	{
		GameRun run = new GameRun();
		Transform rotators = run.PlayDebugRound("Extreme/MinigameExtremeRamp").transform.Find("Rotators");
		Assert.Equal(2, rotators.childCount);
		foreach (Transform piece in rotators)
		{
			// Turn it clockwise from its top by 150 degrees: it snaps straight on the way.
			Vector3 c = piece.position;
			run.Do(FormattableString.Invariant($"drag {c.x} {c.y + 1} {c.x + 0.5f} {c.y - 0.866f} 2"));
		}
		Ends(run, true);
		Assert.True(Game.Score > 100, "an early win scores more than the default");
		Ends(run, false);
		Assert.Equal(2, Game.Lives);
		Assert.Empty(run.Errors());
	}

	[Fact]
	public void BungeeIsWonByDraggingEveryRopeAcrossAndLostByLeavingThem()
	{
		GameRun run = new GameRun();
		Transform ropes = run.PlayDebugRound("Extreme/MiniGameExtremeBungee").transform.Find("Ropes");
		Assert.Equal(2, ropes.childCount);
		foreach (Transform rope in ropes)
		{
			Vector3 a = rope.Find("A").position, b = rope.Find("B").position;
			run.Do(FormattableString.Invariant($"drag {a.x} {a.y} {b.x} {b.y} 0.5"));
		}
		Ends(run, true);
		Assert.True(Game.Score > 100, "an early win scores more than the default");
		Ends(run, false);
		Assert.Equal(2, Game.Lives);
		Assert.Empty(run.Errors());
	}

	[Fact]
	public void ParachuteIsWonByTiltingTowardsTheBagAndLostByHoldingStill()
	{
		GameRun run = new GameRun().Do("wait 0.5", "click Btn_Play", "wait 2"); // from the Overworld, whose camera sets the bag's first target
		Transform game = run.PlayDebugRound("Extreme/MiniGameExtremeParachute").transform;
		Transform player = game.Find("Player"), bag = game.Find("Bag");
		Vector3 last = player.position;
		while (InPlay)
		{
			// Tilt towards the bag, easing off against the drift.
			Vector3 tilt = Vector3.ClampMagnitude((bag.position - player.position) - (player.position - last) * 20f, 1f);
			last = player.position;
			run.Do(FormattableString.Invariant($"tilt {tilt.x} {tilt.y} -1"), "wait 0.05");
		}
		Ends(run, true);
		Assert.True(Game.Score > 100, "an early win scores more than the default");
		run.Do("tilt 0 0 -1");
		Ends(run, false);
		Assert.Equal(2, Game.Lives);
		Assert.Empty(run.Errors());
	}

	[Fact]
	public void WalkingIsWonByTiltingAgainstThePlaneAndLostByWalkingOffTheWingOrStandingStill()
	{
		GameRun run = new GameRun();
		Transform walker = run.PlayDebugRound("Extreme/MiniGameExtremeWalking").transform.Find("Plane/Character");
		while (InPlay)
			run.Do(FormattableString.Invariant($"tilt {Mathf.Clamp(-walker.localPosition.x, -1f, 1f)} 0 -1"), "wait 0.05");
		Ends(run, true);
		Assert.Equal(100, Game.Score);
		run.Do("tilt 1 0 -1");
		Ends(run, false);
		run.Do("tilt 0 0 -1");
		Ends(run, false);
		Assert.Equal(1, Game.Lives);
		Assert.Empty(run.Errors());
	}
}
