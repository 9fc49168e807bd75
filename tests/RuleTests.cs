using BELMEZA.Minigame;
using BELMEZA.Utility;
using UnityEngine;
using Xunit;

// The rules the rounds rest on: difficulty scaling, weighted picks, and what the tables decide.
public class RuleTests
{
	[Fact]
	public void AMinigameValueScalesWithTheGamesDifficultyUpToItsLimit()
	{
		new GameRun();
		GameStateManager game = GameStateManager.Instance;
		Assert.Equal(0f, game.Difficulty);      // GameGlobals' start
		Assert.Equal(4f, GameStateManager.ScaleDifficulty(5f, 3f, 1f), 3);   // t = sqrt(d / 4)

		// as a prefab stores MiniGame.TotalGameTime, and as StartGame scales it
		ScaledFloat time = JsonUtility.FromJson<ScaledFloat>("{\"fromVal\": 5, \"toVal\": 3, \"limit\": 3.5}");
		Assert.Equal(5f, time.CurrentVal);
		time.UpdateScaling(game.Difficulty);
		Assert.Equal(5f, time.CurrentVal);
		time.UpdateScaling(game.Difficulty + 2 * game.DifficultyPerFaster);
		Assert.Equal(GameStateManager.ScaleDifficulty(5f, 3f, 2 * game.DifficultyPerFaster), time.CurrentVal);
		time.UpdateScaling(game.Difficulty + 20 * game.DifficultyPerFaster);
		Assert.Equal(3.5f, time.CurrentVal);

		ScaledFloat bugs = new ScaledFloat(4f, 10f, 13f);   // MinigameWinterYeti's, rising
		bugs.UpdateScaling(game.Difficulty + 40 * game.DifficultyPerFaster);
		Assert.Equal(13f, bugs.CurrentVal);
	}

	[Fact]
	public void ARandomCardRewardIsNeverACardAlreadyOwned()
	{
		new GameRun();
		foreach (CardDef def in Defs.cards.defsList)
			if (def.id != "card_hapless") Unlockables.cards.UnlockFree(def);

		for (int i = 0; i < 20; i++)
			Assert.Equal("card_hapless", Unlockables.rewards.GetRandomCardReward().cardId);
	}

	[Fact]
	public void StationStarsComeFromItsRowReadByName()
	{
		new GameRun();
		StationUnlockables station = Unlockables.station;
		Assert.Equal(0, station.GetStars(299, StationType.Winter));
		Assert.Equal(1, station.GetStars(300, StationType.Winter));
		Assert.Equal(3, station.GetStars(1500, RoundType.Normal, MinigameType.Winter));
		Assert.Equal(-1, station.GetStars(5000, StationType.DumbestOfTheDumb));   // has_stars false
		Assert.Equal(MinigameType.Winter, Defs.minigames.Get("Winter/MinigameWinterPole").type);
	}

	[Fact]
	public void EveryStationStartsARoundOverAWeightedSetOfItsOwnMinigames()
	{
		new GameRun();
		for (StationType s = StationType.Extreme; s <= StationType.School; s++)
		{
			StationUnlockables.GetMinigameStartInfo(s, out RoundType round, out MinigameType type);
			Assert.Equal(RoundType.Normal, round);
			var set = Defs.minigames.GetMinigames(type);
			Assert.NotEmpty(set);
			Assert.All(set, def => Assert.True(def.type == type && def.weight > 0f && def.id.StartsWith(type + "/"), def.id));
		}
		StationUnlockables.GetMinigameStartInfo(StationType.DumbestOfTheDumb, out RoundType dotd, out MinigameType none);
		Assert.Equal(RoundType.DumbestOfTheDumb, dotd);
		Assert.Equal(MinigameType.None, none);
	}

	[Fact]
	public void AClaimedAchievementPaysItsRewardRow()
	{
		new GameRun().Dailies("total_3", "event_kids_mode", "event_watch_ad", "event_spin_wheel");
		int tokens = Inventory.Currencies.Get(Inventory.CurrencyTypes.Tokens);
		Observers.game.Dispatch(new GameObserver.ToggleKidsMode { enabled = false });
		Observers.system.Dispatch(new SystemObserver.WatchedRewardedAd());
		Observers.minigame.Dispatch(new MinigameObserver.SpinWheelOfMisfortune());

		Achievement total = Unlockables.achievements.GetActive("total_3");   // 3 others done; reward tokens_3
		Assert.True(total.CanClaim());
		total.Claim();
		Unlockables.achievements.GetActive("event_kids_mode").Claim();        // no reward id: 1 token
		Assert.Equal(tokens + 3 + 1, Inventory.Currencies.Get(Inventory.CurrencyTypes.Tokens));
		Assert.False(total.CanClaim());
	}

	[Fact]
	public void TheDOTDPopupNamesTheScoreForTheNextCharacter()
	{
		new GameRun();
		CharacterDef next = Unlockables.character.GetNextScoreLocked();
		Assert.Equal("hapless", next.id);
		Assert.Equal("Score 300 to unlock Hapless", LocManager.Instance.Get("dotd_popup_required_score", next.GetUnlockScore(), next.type.ToString()));

		Unlockables.character.Unlock(next);
		next = Unlockables.character.GetNextScoreLocked();
		Assert.Equal("pillock", next.id);
		Assert.True(next.CanUnlockWithScore(800) && !next.CanUnlockWithScore(799));
		SaveState.Save(SaveState.kIsKidsMode, true);
		Assert.Equal(300, next.GetUnlockScore());
	}
}
