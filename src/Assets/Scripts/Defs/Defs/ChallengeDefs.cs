/*
 * Loads challenge rows into an id map, where each def holds the minigame ids listed in its second
 * column.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChallengeDef
{
	public readonly string id;
	public readonly List<string> minigames;

	/// <summary>
	/// Equals the number of columns this constructor reads: id and minigames.
	/// </summary>
	protected const int kOffset = 2;

	public ChallengeDef(string[] data)
	{
		this.id = data[0];
		// An empty cell gives an empty list rather than a list holding one empty string; otherwise
		// the ids are &-separated.
		if (string.IsNullOrEmpty(data[1]))
		{
			this.minigames = new List<string>();
		}
		else
		{
			this.minigames = new List<string>(data[1].Split('&'));
		}
	}
}

public class ChallengeDefs : BaseDefs
{
	public Dictionary<string, ChallengeDef> defs;

	public ChallengeDefs()
	{
	}

	public void Init()
	{
		this.Init("challenges");

		this.defs = new Dictionary<string, ChallengeDef>();

		this.Parse("Defs/Challenges", (CSVParser.CSVFile file, CSVParser.CSVRow row) =>
		{
			var def = new ChallengeDef(row.data);
			this.Add(def);
		});
	}

	private void Add(ChallengeDef def)
	{
		// The first challenge with an id wins; a duplicate is logged and dropped.
		if (this.defs.ContainsKey(def.id))
		{
			Debug.LogError(string.Format("duplicate challenge id '{0}'", def.id));
			return;
		}

		this.defs.Add(def.id, def);
	}
	public ChallengeDef Get(string id)
	{
		ChallengeDef def = null;
		this.defs.TryGetValue(id, out def);
		return def;
	}
}
