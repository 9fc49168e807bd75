using System.Text.Json;
using BELMEZA.Minigame;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Xunit;

// Results that rest on a service stand-in: the Play Games leaderboards and Upsight's remote config.
public class ServiceTests
{
	[Fact]
	public void APostedScoreIsReadBackFromItsLeaderboardAfterARestart()
	{
		var run = new GameRun();
		Leaderboards.instance.PostMinigameScore(RoundType.Normal, MinigameType.Winter, 700);
		run.Restart();

		IScore[] scores = null;
		Leaderboards.instance.GetScores(Leaderboards.instance.GetLeaderboard(RoundType.Normal, MinigameType.Winter), (ok, s) => scores = s);
		run.Do("wait 0.1");
		Assert.Single(scores);
		Assert.Equal(700, scores[0].value);
		Assert.Equal(Social.localUser.id, scores[0].userID);

		SaveState.Save(SaveState.kIsKidsMode, true);   // kids mode has its own boards
		Leaderboards.instance.GetScores(Leaderboards.instance.GetLeaderboard(RoundType.Normal, MinigameType.Winter), (ok, s) => scores = s);
		run.Do("wait 0.1");
		Assert.Empty(scores);
		Assert.Empty(run.Errors());
	}

	[Fact]
	public void TheFasterStepsComeFromTheRemoteConfigDefaults()
	{
		new GameRun();
		JsonElement vars = JsonDocument.Parse(Resources.Load<TextAsset>("UpsightVariables").text).RootElement.GetProperty("variables");
		double Default(string tag)
		{
			foreach (JsonElement v in vars.EnumerateArray())
				if (v.GetProperty("tag").GetString() == tag) return double.Parse(v.GetProperty("default").ToString(), System.Globalization.CultureInfo.InvariantCulture);
			throw new System.Exception("no default for " + tag);
		}

		GameStateManager game = GameStateManager.Instance;
		Assert.Equal((float)Default("difficulty_ramp"), game.DifficultyPerFaster);
		Assert.Equal((int)Default("games_between_faster"), game.GamesBetweenFaster);
		Assert.Equal((int)Default("games_between_faster_DOTD"), game.GamesBetweenFasterDOTD);
		// Faster comes every N minigames (NumMinigamesPlayed % N) and adds the ramp: both must be above 0
		Assert.True(game.DifficultyPerFaster > 0 && game.GamesBetweenFaster > 0 && game.GamesBetweenFasterDOTD > 0 && game.GamesBetweenFasterQuickPlay > 0);
	}
}
