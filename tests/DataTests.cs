using System.Collections.Generic;
using BELMEZA.Minigame;
using UnityEngine;
using Xunit;

// The design tables: CSVParser as Defs uses it, and Defs loading the shipped tables at boot.
public class DataTests
{
	[Fact]
	public void CsvRowsSkipHeaderAndCommentsAndTurnEscapedNewlinesIntoLines()
	{
		var rows = new List<CSVParser.CSVRow>();
		CSVParser.Parse("id,text\r\n# a comment,x\r\nhello,one\\ntwo\r\nbye,3", (file, row) => rows.Add(row));

		Assert.Equal(new[] { "hello", "bye" }, rows.ConvertAll(r => r.id));
		Assert.Equal("one\ntwo", rows[0].data[1]);
		Assert.Equal("3", rows[1].data[1]);
	}

	[Fact]
	public void KeyValueFilesKeepTheFirstOfADuplicateKeyAndReportIt()
	{
		new GameRun();
		var config = CSVParser.ParseKeyValues("key,value\nnum_daily,24\nnum_daily,3\nalone");

		Assert.Equal("24", config["num_daily"]);
		Assert.False(config.ContainsKey("alone"));
		Assert.Contains("[Error] duplicate id 'num_daily' in csv", EngineHost.Log);
		Assert.Contains("[Error] csv id 'alone' is missing a value", EngineHost.Log);
	}

	[Fact]
	public void BootLoadsEveryTableWithoutAnError()
	{
		var run = new GameRun();
		Assert.Equal("", string.Join("\n", run.Errors()));

		Assert.NotEmpty(Defs.minigames.defs);
		foreach (MinigameType type in System.Enum.GetValues(typeof(MinigameType)))
			Assert.True(Defs.minigames.GetType(type) != null, "no MinigameTypes row for " + type);
		Assert.Equal(10, Defs.stations.defs.Count);
		Assert.NotEmpty(Defs.cards.defsList);
		Assert.NotEmpty(Defs.characters.defsByUnlockScore);
		Assert.NotEmpty(Defs.achievements.dailyDefsList);
		Assert.NotNull(Defs.rewards.Get("tokens_3"));
		Assert.NotNull(Defs.misc.GetInterstitialLife("default"));
	}

	[Fact]
	public void TablesOnlyNameWhatExists()
	{
		new GameRun();
		// a minigame id is "<Theme>/<ClassName>": its class must be a MiniGame the prefab can carry
		foreach (MinigameDef def in Defs.minigames.defs.Values)
		{
			Assert.True(System.Array.Exists(typeof(MiniGame).Assembly.GetTypes(), t => t.Name == def.name && t.IsSubclassOf(typeof(MiniGame))), def.id + " names no MiniGame class");
		}
		// Achievements.Claim adds Defs.rewards.Get(rewardId): a missing reward would throw on claim
		foreach (AchievementDef def in Defs.achievements.allDefsList)
			Assert.True(string.IsNullOrEmpty(def.rewardId) || Defs.rewards.Get(def.rewardId) != null, def.id + " has no reward " + def.rewardId);
	}
}
