using System;
using System.Globalization;
using System.Linq;
using BELMEZA.Minigame;
using UnityEngine;
using Xunit;
using static GameRun;

/// <summary>
/// The Water minigames, each won by the player's input and lost by the wrong input (or none) in a Debug round.
/// </summary>
public class MinigamesWaterTests
{

	static string F(float v) { return v.ToString("0.###", CultureInfo.InvariantCulture); }

	/// <summary>Waits for the minigame's outro to end in the interstitial: a win scores and keeps the lives, a loss costs one.</summary>
	static void Ended(GameRun run, bool won)
	{
		int lives = Game.Lives, score = Game.Score;
		Assert.Equal(won, run.Won());
		Assert.Equal(won ? lives : lives - 1, Game.Lives);
		Assert.Equal(won, Game.Score > score);
	}

	/// <summary>The next minigame of the Debug round (the same one), in play.</summary>
	static MiniGame Next(GameRun run)
	{
		run.WaitForPlay();
		return MinigameManager.Instance.currentMinigame;
	}

	[Fact]
	public void PiranhaIsWonByTappingThemBackAndLostByNotTapping()
	{
		GameRun run = new GameRun();
		run.PlayDebugRound("Water/MinigameWaterPiranha");
		while (InPlay) run.Do("tap 0 0", "wait 0.1");
		Ended(run, true);

		Next(run);
		Ended(run, false);
		Assert.Empty(run.Errors());
	}

	[Fact]
	public void SharkIsWonByJumpingAsItComesAndLostByStayingDown()
	{
		GameRun run = new GameRun();
		Transform shark = run.PlayDebugRound("Water/MinigameWaterShark").transform.Find("Shark");
		while (InPlay) run.Do(shark.localPosition.x > 0 && shark.localPosition.x < 2.5f ? "tap 0 0" : "wait 0.0167");
		Ended(run, true);

		Next(run);
		Ended(run, false);
		Assert.Empty(run.Errors());
	}

	[Fact]
	public void SavingIsWonByDraggingSwimmersBackAndLostWhenOneSwimsOff()
	{
		GameRun run = new GameRun();
		run.Do("seed 12").PlayDebugRound("Water/MinigameWaterSaving");
		Ended(run, false); // two swimmers reach their flags on one frame

		WaterSavingCharacter[] swimmers = Next(run).GetComponentsInChildren<WaterSavingCharacter>();
		while (InPlay)
		{
			Vector3 p = swimmers.Select(s => s.transform.position).OrderByDescending(s => Mathf.Abs(s.x)).First();
			run.Do(Mathf.Abs(p.x) > 1.5f ? "drag " + F(p.x) + " " + F(p.y) + " 0 " + F(p.y) + " 0.1" : "wait 0.1");
		}
		Ended(run, true);
		Assert.Empty(run.Errors());
	}

	[Fact]
	public void DentistryIsWonByBrushingEveryToothAndLostByTimeOut()
	{
		GameRun run = new GameRun();
		run.PlayDebugRound("Water/MinigameWaterDentistry");
		run.Do("drag -1.2 -0.6 1.2 -0.6 0.5");
		Assert.True(InPlay, "half the teeth are still dirty");
		run.Do("drag 1.2 0.6 -1.2 0.6 0.5");
		Ended(run, true);

		Next(run);
		Ended(run, false);
		Assert.Empty(run.Errors());
	}

	[Fact]
	public void DiveIsWonByHoldingForThePoolsDistanceAndLostByFallingShort()
	{
		GameRun run = new GameRun();
		MiniGame dive = run.PlayDebugRound("Water/MinigameWaterDive");
		// the held time throws the diver horizPower (5) units a second
		float distance = dive.transform.Find("Pool").position.x - dive.transform.Find("Diver").position.x;
		run.Do("hold 0 0 " + F(distance / 5f / 1.008f));
		Ended(run, true);

		Next(run);
		run.Do("tap 0 0");
		Ended(run, false);
		Assert.Empty(run.Errors());
	}

	[Fact]
	public void PoolIsWonBySixStepsInTimeAndLostByTappingMidStep()
	{
		GameRun run = new GameRun();
		run.PlayDebugRound("Water/MinigameWaterPool");
		for (int i = 0; i < 6; i++) run.Do("tap 0 0", "wait 0.3");
		Ended(run, true);

		Next(run);
		run.Do("tap 0 0", "tap 0 0");
		Assert.False(InPlay, "the second tap came before the first step finished");
		Ended(run, false);
		Assert.Empty(run.Errors());
	}

	[Fact]
	public void MagnetIsWonByTiltingPastTheMinesAndLostByTiltingIntoThemOrNotAtAll()
	{
		GameRun run = new GameRun();
		for (int round = 0; round < 2; round++)
		{
			MiniGame magnet = round == 0 ? run.PlayDebugRound("Water/MinigameWaterMagnet") : Next(run);
			Transform diver = magnet.transform.Find("Character");
			Transform[] mines = magnet.transform.Find("Mines").Cast<Transform>().ToArray();
			float lastX = 0f;
			while (InPlay)
			{
				// won: steer for the nearest spot clear of the mines coming up; lost: steer for the next mine
				Vector3 d = diver.position;
				float target = round == 0
					? Enumerable.Range(-35, 71).Select(i => i / 10f).Where(x => mines.All(m => m.position.y > d.y + 0.7f || m.position.y < d.y - 2.5f || Mathf.Abs(m.position.x - x) > 0.75f)).OrderBy(x => Mathf.Abs(x - d.x)).First()
					: mines.Where(m => m.position.y < d.y + 0.3f).OrderByDescending(m => m.position.y).Select(m => m.position.x).FirstOrDefault();
				run.Do("tilt " + F(Mathf.Clamp(2f * (target - d.x) - 36f * (d.x - lastX), -1f, 1f)) + " 0 0");
				lastX = d.x;
			}
			Ended(run, round == 0);
		}
		run.Do("tilt 0 0 0");
		Next(run);
		Ended(run, false);
		Assert.Empty(run.Errors());
	}
}
