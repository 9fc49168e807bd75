using System;
using System.Collections.Generic;
using System.IO;
using BELMEZA.Minigame;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as the example does, with its PlayerPrefs in a fresh temporary file, and plays it through the example's Player.
/// </summary>
public class GameRun
{
	public readonly string prefsFile;
	public readonly List<string> output = new List<string>();
	public Player player;

	public GameRun(string prefsFile = null)
	{
		this.prefsFile = prefsFile ?? Path.Combine(Path.GetTempPath(), "game-test-" + System.Guid.NewGuid().ToString("N") + ".prefs");
		Restart();
	}

	/// <summary>Quits and starts the game again on the same saves.</summary>
	public GameRun Restart()
	{
		if (player != null) player.Stop();
		player = new Player(prefsFile, 1, output.Add);
		return this;
	}

	public GameRun Do(params string[] actions)
	{
		foreach (string a in actions) Assert.True(player.Act(a), "action failed: " + a);
		return this;
	}

	/// <summary>Presses Play on the Intro and closes the release notes on the map.</summary>
	public GameRun ToOverworld()
	{
		return Do("wait 0.5", "click Btn_Play", "wait 2", "click Btn_PopupConfirm");
	}

	/// <summary>Makes today's daily achievements these, as a save from earlier today whose draw picked them, and starts the game again on it.</summary>
	public GameRun Dailies(params string[] ids)
	{
		Do("wait 0.1");   // the day's seed and the tables' hashes are saved
		AchievementSaves saves = Unlockables.achievements.saves;
		saves.currentDailySave.achievements.Clear();
		foreach (string id in ids) saves.currentDailySave.achievements.Add(new AchievementSaves.RootSave.AchievementSave(saves.root) { id = { value = id } });
		return Do("wait 0.1").Restart();
	}

	/// <summary>Starts a Debug round of one minigame in the Game scene, as GameGlobals.debugGameId names it (of that minigame's type), and waits until it is in play.</summary>
	public MiniGame PlayDebugRound(string minigameId)
	{
		GameStateManager.Instance.GameGlobals.debugGameId = minigameId;
		GameStateManager.Instance.SetGameState(GameState.InMinigame);
		MinigameManager.Instance.StartRound(new RoundStartParams {
			roundType = RoundType.Debug,
			minigameType = Defs.minigames.Get(minigameId).type,
			onMinigameFinished = GameStateManager.Instance.OnMinigameFinished
		});
		WaitForPlay();
		return MinigameManager.Instance.currentMinigame;
	}

	public static GameStateManager Game { get { return GameStateManager.Instance; } }

	public static bool InPlay { get { return MinigameManager.Instance.State == MinigameStates.InPlay; } }

	/// <summary>Plays on, a frame at a time, until done (at most the given seconds).</summary>
	public void WaitFor(Func<bool> done, float seconds = 20f)
	{
		for (int frame = 0; frame < seconds * 60 && !done(); frame++) player.Act("wait 0.0167");
		Assert.True(done(), "timed out");
	}

	public void WaitForPlay() { WaitFor(() => InPlay); }

	public void WaitForInterstitial() { WaitFor(() => Game.GameState == GameState.Interstitial); }

	/// <summary>Waits for the interstitial after the minigame and says whether it was won.</summary>
	public bool Won()
	{
		WaitForInterstitial();
		return MinigameManager.Instance.currentResults.won;
	}

	/// <summary>Repeats the actions while the minigame is in play, at most `times` times.</summary>
	public void WhileInPlay(int times, params string[] actions)
	{
		for (int i = 0; i < times && InPlay; i++) Do(actions);
	}

	public bool Logged(string text)
	{
		return output.Exists(l => l.Contains(text));
	}

	public IEnumerable<string> Errors()
	{
		return output.FindAll(l => l.StartsWith("[Error]"));
	}
}
