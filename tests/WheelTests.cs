using System;
using System.Linq;
using BELMEZA.Minigame;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static GameRun;

/// <summary>
/// The Wheel of Misfortune after a lost DOTD round (J16) and the characters it or the DOTD score unlocks (J20).
/// Random is seeded where the game draws: the DOTD mix (so that its first minigames are ones lost by not playing),
/// the spin's roll and prize, and the next minigame after a won life.
/// </summary>
public class WheelTests
{
	// seeds for the spin drawn at the knife: 1 wins a life, 7 wins a character, 2 loses
	const string SpinLife = "seed 1", SpinCharacter = "seed 7", SpinLost = "seed 2";

	static MinigameManager Minigames { get { return MinigameManager.Instance; } }

	/// <summary>Spins the wheel in play, with Random seeded for the roll, and waits for the result popup.</summary>
	static MinigameWheelOfMisfortune Spin(GameRun run, string seed)
	{
		run.WaitForPlay();
		var wheel = (MinigameWheelOfMisfortune)Minigames.currentMinigame;
		run.Do("click Btn_Spin", seed);
		run.WaitFor(() => wheel.transform.Find("PostGameUI").gameObject.activeSelf);
		return wheel;
	}

	static string Speech(MinigameWheelOfMisfortune wheel)
	{
		return wheel.transform.Find("PostGameUI/Speech").GetComponent<Text>().text;
	}

	/// <summary>Enters DOTD from its station's popup with a token; the mix (seeded) starts with Shark, Dentistry and Saving.</summary>
	static GameRun EnterDOTD()
	{
		return new GameRun().Do("wait 0.5", "click Btn_Play", "wait 2", "click Btn_PopupConfirm", "tap 0 -4", "wait 0.5",
			"click Btn_DOTDPlay", "seed 18860", "click Btn_DOTDEnter", "click Btn_Pledge");
	}

	/// <summary>Plays none of the round's minigames, so that each costs a life, and turns down the extra life.</summary>
	static void LoseEveryLife(GameRun run)
	{
		run.WaitFor(() => Game.Lives == 0 && GameAccessors.Instance.PopupController.gameObject.activeSelf, 60f);
		run.Do("click Btn_PopupCancel");
		Assert.Equal(MinigameType.WheelOfMisfortune, Minigames.minigameType);
	}

	[Fact]
	public void LosingEveryLifeInADOTDRoundSpinsTheWheel_AWonLifeGoesOnWithTheRound()
	{
		GameRun run = EnterDOTD();
		Assert.Equal(RoundType.DumbestOfTheDumb, Minigames.roundType);
		Assert.Equal("Water/MinigameWaterShark", Minigames.currentMinigameDef.id);
		LoseEveryLife(run);
		int spins = SaveState.minigame.total.numWOMSpins.value;
		MinigameWheelOfMisfortune wheel = Spin(run, SpinLife);
		Assert.Equal("You won an extra life!", Speech(wheel));
		Assert.Equal(spins + 1, SaveState.minigame.total.numWOMSpins.value);

		run.Do("seed 2", "click Btn_Okay");
		Assert.Equal(1, Game.Lives);
		Assert.Equal(MinigameType.None, Minigames.minigameType);
		Assert.Equal(RoundType.DumbestOfTheDumb, Minigames.roundType);
		run.WaitForPlay();
		Assert.IsNotType<MinigameWheelOfMisfortune>(Minigames.currentMinigame);
		Assert.Equal(GameState.InMinigame, Game.GameState);
		Assert.Empty(run.Errors());
	}

	[Fact]
	public void ALostSpinEndsTheRound_AfterThreeLostInARowTheWheelLetsYouWinAKeptToken()
	{
		GameRun run = EnterDOTD();
		LoseEveryLife(run);
		MinigameWheelOfMisfortune wheel = Spin(run, SpinLost);
		Assert.Equal("Better luck next time!", Speech(wheel));
		run.Do("click Btn_Okay");
		Assert.Equal(GameState.GameOver, Game.GameState);
		Assert.Equal(1, PlayerPrefs.GetInt("consecutiveLosses"));

		PlayerPrefs.SetInt("consecutiveLosses", 3);
		run.Do("click Btn_PlayAgain", "seed 18860", "click Btn_SpendToken");
		LoseEveryLife(run);
		wheel = Spin(run, SpinLost);
		Assert.Equal("You won a token!", Speech(wheel));
		Assert.Equal(0, PlayerPrefs.GetInt("consecutiveLosses"));
		int tokens = Inventory.Currencies.Get(Inventory.CurrencyTypes.Tokens);
		run.Do("click Btn_Okay").Restart();
		Assert.Equal(tokens + 1, Inventory.Currencies.Get(Inventory.CurrencyTypes.Tokens));   // the prize is saved
		Assert.Empty(run.Errors());
	}

	[Fact]
	public void TheWheelsCharacterPrizeUnlocksTheNextCharacterByScore()
	{
		GameRun run = EnterDOTD();
		CharacterDef next = Unlockables.character.GetNextScoreLocked();
		Assert.False(Unlockables.character.IsUnlocked(next));
		LoseEveryLife(run);
		Assert.Equal("You won a new character!", Speech(Spin(run, SpinCharacter)));
		run.Do("click Btn_Okay");
		Assert.Equal(GameState.GameOver, Game.GameState);
		Assert.True(Unlockables.character.IsUnlocked(next));
		Assert.NotEqual(next, Unlockables.character.GetNextScoreLocked());
		run.Restart();
		Assert.True(Unlockables.character.IsUnlocked(Defs.characters.Get(next.id)));
		Assert.Empty(run.Errors());
	}
	[Fact]
	public void EnteringDOTDSpendsAToken_WithNoneLeftItDoesNotStart()
	{
		GameRun run = new GameRun().Do("wait 0.5", "click Btn_Play", "wait 2", "click Btn_PopupConfirm");
		Inventory.Currencies.Set(Inventory.CurrencyTypes.Tokens, 1);
		run.Do("tap 0 -4", "wait 0.5", "click Btn_DOTDPlay", "seed 10", "click Btn_DOTDEnter", "click Btn_Pledge");
		Assert.Equal(RoundType.DumbestOfTheDumb, Minigames.roundType);
		Assert.Equal(GameState.InMinigame, Game.GameState);
		Assert.Equal(0, Inventory.Currencies.Get(Inventory.CurrencyTypes.Tokens));
		run.WaitForPlay();
		Assert.Equal("Train/MinigameTrainSafetyStayingBehind", Minigames.currentMinigameDef.id);   // the mix (seeded) draws the train-safety minigames too
		run.WaitForInterstitial();

		run.Restart().Do("wait 0.5", "click Btn_Play", "wait 2", "tap 0 -4", "wait 0.5", "click Btn_DOTDPlay");
		Assert.True(GameObject.Find("MapUI/DOTDPopup/Popup/InsufficientTokens").activeSelf);
		Assert.False(run.player.Act("click Btn_DOTDEnter"));
		Assert.Equal(GameState.Overworld, Game.GameState);
		Assert.Equal(0, Inventory.Currencies.Get(Inventory.CurrencyTypes.Tokens));
		Assert.Empty(run.Errors());
	}

	[Fact]
	public void ADOTDScorePastTheNextCharactersUnlockScoreUnlocksItAtGameOver()
	{
		GameRun run = EnterDOTD();
		CharacterDef next = Unlockables.character.GetNextScoreLocked();
		run.WaitForPlay();
		Transform shark = Minigames.currentMinigame.transform.Find("Shark");
		while (InPlay) run.Do(shark.localPosition.x > 0 && shark.localPosition.x < 2.5f ? "tap 0 0" : "wait 0.0167");
		run.WaitForPlay();
		run.Do("drag -1.2 -0.6 1.2 -0.6 0.5", "drag 1.2 0.6 -1.2 0.6 0.5");
		run.WaitForPlay();
		WaterSavingCharacter[] swimmers = Minigames.currentMinigame.GetComponentsInChildren<WaterSavingCharacter>();
		while (InPlay)
		{
			Vector3 p = swimmers.Select(s => s.transform.position).OrderByDescending(s => Mathf.Abs(s.x)).First();
			run.Do(Mathf.Abs(p.x) > 1.5f ? FormattableString.Invariant($"drag {p.x} {p.y} 0 {p.y} 0.1") : "wait 0.1");
		}
		run.WaitForPlay();
		Assert.True(Game.Score >= next.GetUnlockScore() && Game.Lives == 3, "Shark, Dentistry and Saving won");
		LoseEveryLife(run);
		Spin(run, SpinLost);
		run.Do("click Btn_Okay");
		Assert.Equal(GameState.GameOver, Game.GameState);
		Assert.True(Unlockables.character.IsUnlocked(next));
		Assert.Empty(run.Errors());
	}
}
