using System.Linq;
using BELMEZA.Minigame;
using UnityEngine;
using Xunit;

// Saves across a restart of the game, and the daily reset when the day changes.
public class SaveTests
{
	static Achievement Active(string id) { return Unlockables.achievements.GetActive(id); }

	[Fact]
	public void AClaimedAchievementAndACollectedCardAreStillSoAfterARestart()
	{
		var run = new GameRun().Dailies("event_kids_mode");
		Observers.game.Dispatch(new GameObserver.ToggleKidsMode());
		Active("event_kids_mode").Claim();
		Unlockables.cards.UnlockFree("card_dippy");
		run.Do("wait 0.1");   // the save roots write themselves on LateUpdate
		run.Restart();

		Assert.True(Active("event_kids_mode").IsComplete());
		Assert.True(Active("event_kids_mode").IsClaimed());
		Assert.True(Unlockables.cards.IsUnlocked("card_dippy"));
		Assert.False(Unlockables.cards.IsUnlocked("card_hapless"));
	}

	[Fact]
	public void ANewDayClearsTheDailySavesAndKeepsTheRest()
	{
		var run = new GameRun().Do("wait 0.1");   // a first boot is a new day: its reset runs on the next update
		SaveState.SaveScore(500, RoundType.Normal, MinigameType.Winter);
		var drawn = Unlockables.achievements.dailyActiveList.Select(a => a.def.id).ToList();
		Assert.Equal(Defs.achievements.config.numDaily, drawn.Count);
		Assert.True(drawn.Count < Defs.achievements.dailyDefsList.Count);
		run.Do("wait 0.1").Restart().Do("wait 0.1");
		Assert.True(SaveState.GetStationHighscore(true, StationType.Winter, out int daily));
		Assert.Equal(500, daily);
		Assert.Equal(drawn, Unlockables.achievements.dailyActiveList.Select(a => a.def.id));   // the same day keeps its set

		// make the saves what yesterday's game left
		int today = SaveState.daily.currentSeed;
		string achievements = PlayerPrefs.GetString("achievements_save");
		Assert.Contains("\"seed\":{\"_value\":" + today + "}", achievements);
		PlayerPrefs.SetString("achievements_save", achievements.Replace("\"seed\":{\"_value\":" + today + "}", "\"seed\":{\"_value\":" + (today - 1) + "}"));
		PlayerPrefs.SetInt("last_daily_seed", today - 1);
		run.Restart().Do("wait 0.1");

		Assert.False(SaveState.GetStationHighscore(true, StationType.Winter, out daily));
		Assert.True(SaveState.GetStationHighscore(false, StationType.Winter, out int best));
		Assert.Equal(500, best);
		var next = Unlockables.achievements.dailyActiveList.Select(a => a.def.id).ToList();
		Assert.Equal(drawn.Count, next.Count);
		Assert.Empty(next.Intersect(drawn));   // the week's pool draws none of yesterday's again
		Assert.Empty(run.Errors());
	}
}
