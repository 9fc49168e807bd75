using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using BELMEZA.Minigame;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static GameRun;

/// <summary>
/// The Outdoors minigames, each played in a Debug round from the player's input to a win or a loss.
/// </summary>
public class MinigamesOutdoorsTests
{
	static MiniGame Current { get { return MinigameManager.Instance.currentMinigame; } }

	static string Point(Vector3 p)
	{
		return string.Format(CultureInfo.InvariantCulture, "{0} {1}", p.x, p.y);
	}

	/// <summary>Taps where the player sees the object: its place in the minigame's own camera, shown on the screen.</summary>
	static void Tap(GameRun run, Transform target, Camera seenBy = null)
	{
		Vector3 p = target.position;
		if (seenBy != null) p += Camera.main.transform.position - seenBy.transform.position;
		run.Do("tap " + Point(p));
	}

	[Fact]
	public void ForagingIsWonByTappingTheRockWithTheBugAndLostByAnotherRock()
	{
		GameRun run = new GameRun();
		run.PlayDebugRound("Outdoors/MinigameOutdoorsForaging");
		ForagingRock[] rocks = Current.GetComponentsInChildren<ForagingRock>();
		Tap(run, rocks.Single(r => r.ContainsBug).transform);
		Assert.True(run.Won());
		Assert.True(Game.Score > 0);

		run.WaitForPlay();
		Tap(run, Current.GetComponentsInChildren<ForagingRock>().First(r => !r.ContainsBug).transform);
		run.WaitForInterstitial();
		Assert.Equal(2, Game.Lives);
		Assert.Empty(run.Errors());
	}

	[Fact]
	public void ChoppingIsWonBySwipingDownWhenTheBarIsInTheCentreAndLostBySwipingEarly()
	{
		GameRun run = new GameRun();
		Slider bar = run.PlayDebugRound("Outdoors/MinigameOutdoorsChopping").GetComponentInChildren<Slider>();
		run.WaitFor(() => Mathf.Abs(bar.value - 0.5f) < 0.05f);
		run.Do("drag 0 2 0 0 0.05");
		Assert.True(run.Won());
		Assert.True(Game.Score > 0);

		run.WaitForPlay();
		run.Do("drag 0 2 0 0 0.05");
		Assert.False(InPlay, "an early swipe ends it at once");
		run.WaitForInterstitial();
		Assert.Equal(2, Game.Lives);
		Assert.Empty(run.Errors());
	}

	[Fact]
	public void FireIsWonByRubbingRoundTheCentreAndLostWithoutRubbing()
	{
		GameRun run = new GameRun();
		run.PlayDebugRound("Outdoors/MinigameOutdoorsFire");
		for (int i = 0; i < 20 && InPlay; i++) run.Do("drag -4 1 4 1 0.2", "drag 4 -1 -4 -1 0.2");
		Assert.True(run.Won());
		Assert.True(Game.Score > 0);

		run.WaitForPlay();
		run.WaitForInterstitial();
		Assert.Equal(2, Game.Lives);
		Assert.Empty(run.Errors());
	}

	/// <summary>The fire dies down to nothing while the player waits; it does not build a debt that later rubbing must pay off first.</summary>
	[Fact]
	public void FireIsWonByRubbingAfterAWait()
	{
		GameRun run = new GameRun();
		run.PlayDebugRound("Outdoors/MinigameOutdoorsFire");
		run.Do("wait 3");
		run.WhileInPlay(3, "drag -4 1 4 1 0.2", "drag 4 -1 -4 -1 0.2");
		Assert.False(InPlay, "three rubs light it");
		Assert.True(run.Won());
		Assert.Empty(run.Errors());
	}

	[Fact]
	public void MarshmallowIsWonByTiltingAfterTheBarAndLostByHoldingStill()
	{
		GameRun run = new GameRun();
		MarshmallowIndicator bar = run.PlayDebugRound("Outdoors/MinigameOutdoorsMarshmallow").GetComponentInChildren<MarshmallowIndicator>();
		while (InPlay) run.Do("tilt " + Point(new Vector3(bar.Value - 0.5f, 0f)) + " -1");
		Assert.True(run.Won());
		Assert.True(Game.Score > 0);

		run.WaitForPlay();
		run.Do("wait 1.5");
		Assert.False(InPlay, "the bar left the indicator behind");
		run.WaitForInterstitial();
		Assert.Equal(2, Game.Lives);
		Assert.Empty(run.Errors());
	}

	[Fact]
	public void SalmonIsWonByTappingEveryLeapingFishAndLostByLettingOneGo()
	{
		GameRun run = new GameRun();
		run.PlayDebugRound("Outdoors/MinigameOutdoorsSalmon");
		var tapped = new List<Salmon>();
		while (InPlay)
		{
			tapped.RemoveAll(s => !s.gameObject.activeSelf);
			Salmon leaping = UnityEngine.Object.FindObjectsOfType<Salmon>().FirstOrDefault(s => !tapped.Contains(s) && s.transform.Find("Fish").localPosition.y > 1f);
			if (leaping == null) { run.Do("wait 0.016"); continue; }
			Tap(run, leaping.transform.Find("Fish"));
			tapped.Add(leaping);
		}
		Assert.True(run.Won());
		Assert.True(Game.Score > 0);

		run.WaitForPlay();
		run.WaitForInterstitial();
		Assert.Equal(2, Game.Lives);
		Assert.Empty(run.Errors());
	}

	/// <summary>After the app has run a while, the first salmon still waits out the initial delay; a salmon tapped while its spawn ripple plays is caught, not escaped.</summary>
	[Fact]
	public void SalmonLeapsAfterTheInitialDelayAndIsCaughtByATapAsItLeaves()
	{
		GameRun run = new GameRun();
		run.Do("wait 3");
		MinigameOutdoorsSalmon salmon = (MinigameOutdoorsSalmon)run.PlayDebugRound("Outdoors/MinigameOutdoorsSalmon");
		run.Do("wait 0.2");
		Assert.Empty(UnityEngine.Object.FindObjectsOfType<Salmon>());

		run.WaitFor(() => UnityEngine.Object.FindObjectsOfType<Salmon>().Length > 0);
		run.Do("wait 0.1");
		Tap(run, UnityEngine.Object.FindObjectsOfType<Salmon>().Single().transform.Find("Fish"));
		run.Do("wait 0.5");
		Assert.True(InPlay, "the tapped salmon did not escape");
		Assert.Equal(1, salmon.numSalmonTaps);
		Assert.Empty(run.Errors());
	}

	/// <summary>Kumbaya is won when the song ends; a tap before the sparkle sets a bunyip's Fail, whose animation fails the game.</summary>
	[Fact]
	public void KumbayaIsWonByTappingTheIndicatorsWhenTheySparkleAndLostByTappingEarly()
	{
		GameRun run = new GameRun();
		KumbayaIndicator[] indicators = run.PlayDebugRound("Outdoors/MinigameOutdoorsKumbaya").GetComponentsInChildren<KumbayaIndicator>(true);
		int taps = 0;
		while (InPlay)
		{
			KumbayaIndicator ready = indicators.FirstOrDefault(i => i.IsCountingDown && i.transform.Find("Sparkles").gameObject.activeSelf);
			if (ready == null) { run.Do("wait 0.016"); continue; }
			Tap(run, ready.transform);
			Assert.False(ready.IsCountingDown, "the tap was on time");
			taps++;
		}
		run.WaitForInterstitial();
		Assert.Equal(4, taps);
		Assert.True(MinigameManager.Instance.currentResults.won);
		Assert.Equal(100, Game.Score);

		run.WaitForPlay();
		indicators = Current.GetComponentsInChildren<KumbayaIndicator>(true);
		run.WaitFor(() => indicators.Any(i => i.IsCountingDown));
		Tap(run, indicators.First(i => i.IsCountingDown).transform);
		Assert.False(InPlay, "the tap came before the sparkle");
		Assert.False(run.Won());
		Assert.Equal(2, Game.Lives);
		Assert.Empty(run.Errors());
	}

	[Fact]
	public void RiverIsWonByJumpingFromLogToLogToTheBankAndLostByJumpingIntoTheWater()
	{
		GameRun run = new GameRun();
		MinigameOutdoorsRiver river = (MinigameOutdoorsRiver)run.PlayDebugRound("Outdoors/MinigameOutdoorsRiver");
		RiverPlayer character = river.GetComponentInChildren<RiverPlayer>();
		float lastX = float.NaN;
		while (InPlay)
		{
			RiverObstacle next = river.GetObstacleInRow(character.CurrentRow + 1);
			float x = next == null ? 0f : next.GetBounds().center.x;
			// where the log will be when the jump (0.2 s) lands, from how fast it moves
			float landingX = x + (x - lastX) * 60f * 0.25f;
			lastX = x;
			if (next == null || Mathf.Abs(landingX - character.transform.position.x) < next.GetBounds().extents.x - 0.5f)
			{
				run.Do("tap 0 0", "wait 0.2");
				lastX = float.NaN;
			}
			else run.Do("wait 0.016");
		}
		Assert.True(run.Won());
		Assert.True(Game.Score > 0);

		run.WaitForPlay();
		run.Do("tap 0 0", "wait 0.3");
		Assert.False(InPlay, "no log was there");
		run.WaitForInterstitial();
		Assert.Equal(2, Game.Lives);
		Assert.Empty(run.Errors());
	}

	[Fact]
	public void ClimbingIsWonByTappingEachBranchUpTheTreeAndLostByWaiting()
	{
		GameRun run = new GameRun();
		MiniGame climbing = run.PlayDebugRound("Outdoors/MinigameOutdoorsClimbing");
		Camera seenBy = climbing.GetComponentInChildren<TouchCamera>().camera;
		while (InPlay)
		{
			ClimbingIndicator next = climbing.GetComponentsInChildren<ClimbingIndicator>().OrderBy(i => i.transform.position.y).LastOrDefault();
			if (next == null) run.Do("wait 0.016");
			else Tap(run, next.transform, seenBy);
		}
		Assert.True(run.Won());
		Assert.True(Game.Score > 0);

		run.WaitForPlay();
		run.WaitForInterstitial();
		Assert.Equal(2, Game.Lives);
		Assert.Empty(run.Errors());
	}

	/// <summary>The clock gives the climb up the player's own tree at the character's speed (8, in whole seconds), 0.8 s a branch and 2 s of warm-up; the monkey's taller tree takes no part.</summary>
	[Fact]
	public void ClimbingGivesTheTimeOfThePlayersOwnTree()
	{
		GameRun run = new GameRun();
		MiniGame climbing = run.PlayDebugRound("Outdoors/MinigameOutdoorsClimbing");
		Vector3[] branches = climbing.GetComponentsInChildren<ClimbingIndicator>(true).Select(i => i.transform.position).OrderBy(p => p.y).ToArray();
		float climb = 0f;
		for (int i = 1; i < branches.Length; i++) climb += Vector3.Distance(branches[i - 1], branches[i]);
		float time = Mathf.Floor(climb / 8f) + 0.8f * (branches.Length - 1) + 2f;
		Assert.InRange(climbing.GetTimeRemaining(), time - 0.1f, time);
	}
}
