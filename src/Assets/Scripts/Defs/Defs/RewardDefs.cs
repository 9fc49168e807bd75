/*
 * Loads token and card rewards from two CSVs into lists keyed by reward id, so one id can bundle
 * several rewards of either kind. Each subclass reads its payload from the column after the id.
 * Each can also turn itself into a dictionary tagged with its kind.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class Reward
{
	public readonly string id;

	/// <summary>
	/// Index of the first column after the id.
	/// </summary>
	protected const int kOffset = 1;

	public abstract Dictionary<string, System.Object> ToDictionary();

	protected Reward()
	{
	}
	protected Reward(string[] data)
	{
		this.id = data[0];
	}
}

public class CardReward : Reward
{
	public readonly string cardId;

	public CardReward(string[] data) : base(data)
	{
		this.cardId = data[kOffset];
	}
	/// <summary>
	/// Builds a reward in code; id stays null because the parameterless base constructor sets
	/// nothing.
	/// </summary>
	public CardReward(string cardId)
	{
		this.cardId = cardId;
	}
	public override Dictionary<string, System.Object> ToDictionary()
	{
		var dict = new Dictionary<string, System.Object>();
		dict.Add("type", "card");
		dict.Add("card", this.cardId);
		return dict;
	}
}

public class TokenReward : Reward
{
	public readonly int numTokens;

	public TokenReward(string[] data) : base(data)
	{
		this.numTokens = System.Convert.ToInt32(data[kOffset]);
	}
	/// <summary>
	/// Builds a reward in code with a null id, as CardReward(string) does.
	/// </summary>
	public TokenReward(int numTokens)
	{
		this.numTokens = numTokens;
	}
	public override Dictionary<string, System.Object> ToDictionary()
	{
		var dict = new Dictionary<string, System.Object>();
		dict.Add("type", "token");
		dict.Add("quantity", this.numTokens);
		return dict;
	}
}

public class RewardDefs : BaseDefs
{
	public Dictionary<string, List<Reward>> defs;

	public RewardDefs()
	{
	}

	public void Init()
	{
		this.Init("rewards");

		this.defs = new Dictionary<string, List<Reward>>();

		this.Parse("Defs/TokenRewards", (CSVParser.CSVFile file, CSVParser.CSVRow row) =>
		{
			var def = new TokenReward(row.data);
			this.Add(def);
		});
		this.Parse("Defs/CardRewards", (CSVParser.CSVFile file, CSVParser.CSVRow row) =>
		{
			var def = new CardReward(row.data);
			this.Add(def);
		});
	}

	private void Add(Reward def)
	{
		// Ids are not unique here: each row appends to its id's list. For example, two token rows
		// and one card row sharing id X give X three entries, tokens first because that table is
		// parsed first.
		List<Reward> rewards;
		if (!this.defs.TryGetValue(def.id, out rewards))
		{
			rewards = new List<Reward>();
			this.defs.Add(def.id, rewards);
		}
		rewards.Add(def);
	}
	public List<Reward> Get(string id)
	{
		// Returns null, not an empty list, for an unknown id.
		List<Reward> rewards = null;
		this.defs.TryGetValue(id, out rewards);
		return rewards;
	}
}
