using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class BootTests
{
	[Fact]
	public void BootShowsIntroAndGivesFirstTimeTokensOnce()
	{
		GameRun run = new GameRun();
		Assert.Equal(GameState.Intro, GameStateManager.Instance.GameState);
		Assert.Equal("Intro", SceneManager.GetActiveScene().name);
		Assert.Equal(3, Inventory.Currencies.Get(Inventory.CurrencyTypes.Tokens));
		Assert.Empty(run.Errors());

		Inventory.Currencies.Subtract(Inventory.CurrencyTypes.Tokens, 1);
		Inventory.Save();
		run.Restart();
		Assert.Equal(2, Inventory.Currencies.Get(Inventory.CurrencyTypes.Tokens));
	}

	[Fact]
	public void ARestartOnTheDayOfTheFirstStartStillAsksForTheDailyPledge()
	{
		GameRun run = new GameRun().Do("wait 0.1").Restart();
		Assert.False(GameStateManager.Instance.pledgedToday);
		run.ToOverworld().Do("tap -6 2", "wait 3", "click Btn_StationPlay", "wait 0.5");
		Assert.Equal("Pledge", SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void PlayGoesToTheOverworld()
	{
		new GameRun().Do("wait 0.5", "click Btn_Play", "wait 1");
		Assert.Equal(GameState.Overworld, GameStateManager.Instance.GameState);
		Assert.Equal("Overworld", SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void BootRecordsTheGameStartAndTheUserAttributesOnceTheBusIsUp()
	{
		GameRun run = new GameRun();
		Assert.True(run.Logged("Upsight custom event game_start"));
		Inventory.Currencies.Set(Inventory.CurrencyTypes.Tokens, 7);
		run.Do("wait 0.5", "click Btn_Play", "wait 1");
		Assert.True(run.Logged("Upsight user attribute num_tokens_owned = 7"));
	}
}
