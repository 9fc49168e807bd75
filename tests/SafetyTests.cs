using System;
using BELMEZA.Minigame;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static GameRun;

/// <summary>
/// The surprise train-safety minigame on the way across the map's safety crossing, and the safety bonus after it.
/// </summary>
public class SafetyTests
{

	/// <summary>Takes the train from Winter towards Extreme over the safety crossing, until the safety minigame (Crossing with this seed) is in play.</summary>
	static GameRun ToSafetyGame()
	{
		GameRun run = new GameRun().Do("wait 0.5", "click Btn_Play", "wait 2", "click Btn_PopupConfirm", "tap -6 2", "wait 3", "click Btn_StationClose");
		run.Do("seed 1", "tap 6 2");
		run.WaitForPlay();
		Assert.Equal(RoundType.Safety, MinigameManager.Instance.roundType);
		Assert.Equal("Train/MinigameTrainCrossing", MinigameManager.Instance.currentMinigameDef.id);
		Assert.False(OverworldLogic.Instance.MapRoot.activeSelf);
		return run;
	}

	static string BonusShown(GameRun run)
	{
		TrainSafetyUI bonus = MapController.Instance.trainSafetyUI;
		run.WaitFor(() => bonus.gameObject.activeSelf);
		Assert.False(OverworldLogic.Instance.MapRoot.activeSelf);
		return bonus.transform.Find("Txt_SafetyBonus").GetComponent<Text>().text;
	}

	[Fact]
	public void CrossingTheSafetyNodeStartsASafetyRound_WinningItShowsTheBonusThenTheTrainGoesOn()
	{
		GameRun run = ToSafetyGame();
		int lives = Game.Lives;
		for (int i = 0; i < 10; i++) run.Do("tap 0 0");
		string shown = BonusShown(run);
		Assert.True(MinigameManager.Instance.currentResults.won);
		Assert.InRange(Game.SafetyBonus, 40, 64);
		Assert.Equal(1, Game.SafetyDifficulty);
		Assert.Equal(Game.SafetyBonus.ToString(), shown);
		Assert.Equal(lives, Game.Lives);

		run.Do("click Btn_SafetyContinue");
		Assert.False(MapController.Instance.trainSafetyUI.gameObject.activeSelf);
		Assert.True(OverworldLogic.Instance.MapRoot.activeSelf);
		Assert.True(PanelManager.Instance.IsScreenEnabled(PanelID.MapHUD));
		run.Do("wait 3");
		Assert.Equal("Extreme", OverworldLogic.Instance.Train.Target.name);
		Assert.True(MapController.Instance.minigamePopup.gameObject.activeSelf);
		Assert.Empty(run.Errors());
	}

	[Fact]
	public void LosingTheSafetyGameCostsNoLifeAndLeavesNoBonus()
	{
		GameRun run = ToSafetyGame();
		int lives = Game.Lives;
		Assert.Equal("0", BonusShown(run));
		Assert.False(MinigameManager.Instance.currentResults.won);
		Assert.Equal(0, Game.SafetyBonus);
		Assert.Equal(lives, Game.Lives);
		Assert.Empty(run.Errors());
	}
}
