using System.Linq;
using BELMEZA.Minigame;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The meta jobs on the Overworld and the game-over screen: stations and shields, achievements, cards, tokens, camera, ads, leaderboards.
public class MetaTests
{
	static GameRun ToOverworld(GameRun run = null)
	{
		return (run ?? new GameRun()).Do("wait 0.5", "click Btn_Play", "wait 2", "click Btn_PopupConfirm");
	}

	static void WaitFor(GameRun run, System.Func<bool> done, float seconds = 10)
	{
		for (float t = 0; t < seconds && !done(); t += 0.1f) run.Do("wait 0.1");
		Assert.True(done());
	}

	[Fact]
	public void TheTrainReachesEveryThemeStationAndItsPopupStartsItsRound()
	{
		var stations = new (string at, StationType type)[] {
			("6 2", StationType.Extreme), ("-6 -2", StationType.Medieval), ("6 -2", StationType.Outdoors), ("-3 -4", StationType.Rio),
			("3 -4", StationType.Track), ("-3 4", StationType.Space), ("3 4", StationType.Water), ("-6 2", StationType.Winter), ("0 2", StationType.School) };
		GameRun run = ToOverworld();
		GameObject popup = MapController.Instance.minigamePopup.gameObject;
		foreach (var s in stations)
		{
			run.Do("tap " + s.at);
			WaitFor(run, () => popup.activeSelf);
			Assert.Equal(s.type, OverworldLogic.Instance.lastStationDestination.StationType);
			if (s.type != StationType.School) run.Do("click Btn_StationClose");
		}
		run.Do("click Btn_StationPlay");
		Assert.Equal(MinigameType.School, MinigameManager.Instance.roundParams.minigameType);
		Assert.Equal(RoundType.Normal, MinigameManager.Instance.roundParams.roundType);
		Assert.DoesNotContain(run.Errors(), e => !e.Contains("minigame"));
	}
}
