using Xunit;

// The event bus as the achievements use it.
public class EventTests
{
	[Fact]
	public void AnAchievementHearsItsEventUntilItsOwnerIsRemoved()
	{
		new GameRun().Dailies("event_kids_mode", "event_watch_ad");
		Achievement kids = Unlockables.achievements.GetActive("event_kids_mode");
		Achievement ad = Unlockables.achievements.GetActive("event_watch_ad");
		ad.Dispose();   // as a daily reset drops it: Observers.RemoveAll(achievement)

		Observers.game.Dispatch(new GameObserver.ToggleKidsMode { enabled = true });
		Observers.system.Dispatch(new SystemObserver.WatchedRewardedAd());
		Assert.True(kids.IsComplete());
		Assert.False(ad.IsComplete());
	}
}
