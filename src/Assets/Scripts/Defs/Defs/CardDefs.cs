/*
 * Loads card defs from one CSV into an id map, a parse-order list and per-set lists, then builds a
 * config that holds the set order and the start set. Each row becomes a CardDef, and Add files it
 * into all three collections.
 */
using UnityEngine;
using System.Collections.Generic;

public class CardDef
{
	public readonly string id;
	public readonly CharacterType character;
	public readonly CardSetType setType;
	public readonly string graphicResourcePath;
	public readonly float weight;
	public readonly int tokenCost;
	public readonly int adWatchCost;

	public CardDef(string[] data)
	{
		this.id = data[0];
		this.character = Helpers.ParseEnum<CharacterType>(data[1]);
		this.setType = Helpers.ParseEnum<CardSetType>(data[2]);
		this.graphicResourcePath = data[3];
		// Weight is parsed with the invariant culture so a decimal point reads the same on every
		// device locale.
		this.weight = System.Convert.ToSingle(data[4], System.Globalization.CultureInfo.InvariantCulture);
		this.tokenCost = System.Convert.ToInt32(data[5]);
		this.adWatchCost = System.Convert.ToInt32(data[6]);

		// A card with both costs positive is only logged; it is still built and added.
		if (this.tokenCost > 0 && this.adWatchCost > 0)
		{
			Debug.LogError(string.Format("card '{0}' should not have 2 cost types", this.id));
		}
	}
}

public class CardConfigDef
{
	public CardSetType startSetType;
	public List<CardSetType> setOrder = new List<CardSetType>();

	public CardConfigDef(Dictionary<string, string> config)
	{
		// set_order holds &-separated enum names, e.g. A&B gives [A, B]. If the key is missing,
		// Get returns null and Split then throws NullReferenceException.
		foreach (var set in this.Get(config, "set_order").Split('&'))
		{
			this.setOrder.Add(Helpers.ParseEnum<CardSetType>(set));
		}
		this.startSetType = Helpers.ParseEnum<CardSetType>(this.Get(config, "start_set_type"));
	}
	public string Get(Dictionary<string, string> config, string key)
	{
		string value;
		if (!config.TryGetValue(key, out value))
		{
			Debug.LogError(string.Format("Failed to find card config key '{0}'", key));
		}
		return value;
	}
}

public class CardDefs : BaseDefs
{
	public Dictionary<string, CardDef> defs;
	public Dictionary<CardSetType, List<CardDef>> defsBySetType;
	public List<CardDef> defsList;
	public CardConfigDef config;

	public CardDefs()
	{
	}

	public void Init()
	{
		this.Init("cards");

		this.defs = new Dictionary<string, CardDef>();
		this.defsBySetType = new Dictionary<CardSetType, List<CardDef>>();
		this.defsList = new List<CardDef>();

		this.Parse("Defs/Cards/Cards", (CSVParser.CSVFile file, CSVParser.CSVRow row) =>
		{
			var def = new CardDef(row.data);
			this.Add(def);
		});
		this.config = new CardConfigDef(this.ParseKeyValues("Defs/Cards/Config"));
	}

	private void Add(CardDef def)
	{
		// The first card with an id wins; a duplicate is logged as a warning and kept out of all
		// three collections.
		if (this.defs.ContainsKey(def.id))
		{
			Debug.LogWarning(string.Format("duplicate card id {0}", def.id));
			return;
		}

		this.defs.Add(def.id, def);
		this.defsList.Add(def);

		List<CardDef> set;
		// Per-set lists are created on first use, so only sets that have at least one card get a
		// key.
		if (!this.defsBySetType.TryGetValue(def.setType, out set))
		{
			set = new List<CardDef>();
			this.defsBySetType[def.setType] = set;
		}
		set.Add(def);
	}
	/// <summary>
	/// Has no null guard, so a null id throws from TryGetValue.
	/// </summary>
	public CardDef Get(string id)
	{
		CardDef def = null;
		this.defs.TryGetValue(id, out def);
		return def;
	}
}
