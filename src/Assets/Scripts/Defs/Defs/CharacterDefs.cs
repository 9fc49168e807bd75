/*
 * Loads character defs, then derives a count of unlockable characters and a list of
 * score-unlockable characters sorted by unlock score. The config resolves its id lists through
 * Defs.characters, which reaches this same loader through the Defs singleton. This works only
 * because the rows are added before the config is built, and because Defs.Awake assigns
 * _characters before calling Init.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharacterDef
{
	public readonly string id;
	public readonly CharacterType type;
	public readonly CharacterThemeType theme;
	public readonly bool mapInteractable;
	public readonly bool unlockable;
	private readonly int unlockScore;
	private readonly int unlockScoreKids;

	public CharacterDef(string[] data)
	{
		this.id = data[0];
		this.type = Helpers.ParseEnum<CharacterType>(data[1]);
		this.theme = Helpers.ParseEnum<CharacterThemeType>(data[2]);
		this.mapInteractable = Helpers.ParseBool(data[3]);
		this.unlockable = Helpers.ParseBool(data[4]);
		this.unlockScore = Helpers.ParseInt(data[5]);
		this.unlockScoreKids = Helpers.ParseInt(data[6]);
	}

	/// <summary>
	/// Checks the normal score only: a character with unlockScore 0 but a positive kids score does
	/// not count as score-unlockable.
	/// </summary>
	public bool IsScoreUnlockable()
	{
		return this.unlockScore > 0;
	}
	public bool CanUnlockWithScore(int score)
	{
		return score >= this.GetUnlockScore();
	}
	public int GetUnlockScore()
	{
		// Reads the kids-mode flag from saved state on every call, so the result can change while
		// the game runs.
		if (SaveState.GetBool("isKidsMode"))
		{
			return this.unlockScoreKids;
		}
		return this.unlockScore;
	}
}

public class CharacterConfigDef
{
	public List<CharacterDef> legacySaveIndices;
	public List<CharacterDef> defaultUnlocked;

	public CharacterConfigDef(Dictionary<string, string> config)
	{
		this.legacySaveIndices = new List<CharacterDef>();
		this.defaultUnlocked = new List<CharacterDef>();

		foreach (var raw in this.Get(config, "legacy_save_indices").Split('&'))
		{
			// A missing id is logged, but null is still added, which keeps list positions matching
			// the configured order; callers can therefore get null entries.
			var def = Defs.characters.Get(raw);
			if (def == null)
			{
				Debug.LogError(string.Format("failed to find legacy save id '{0}'", raw));
			}
			this.legacySaveIndices.Add(def);
		}

		foreach (var raw in this.Get(config, "default_unlocked").Split('&'))
		{
			var def = Defs.characters.Get(raw);
			if (def == null)
			{
				Debug.LogError(string.Format("failed to find default unlocked id '{0}'", raw));
			}
			this.defaultUnlocked.Add(def);
		}
	}
	public string Get(Dictionary<string, string> config, string key)
	{
		string value;
		if (!config.TryGetValue(key, out value))
		{
			Debug.LogError(string.Format("Failed to find character config key '{0}'", key));
		}
		return value;
	}
}

public class CharacterDefs : BaseDefs
{
	public Dictionary<string, CharacterDef> defs;
	public List<CharacterDef> defsByUnlockScore;
	public List<CharacterDef> defsList;
	public int numTotalUnlockable;
	public CharacterConfigDef config;

	public CharacterDefs()
	{
	}

	public void Init()
	{
		this.Init("characters");

		this.defs = new Dictionary<string, CharacterDef>();
		this.defsList = new List<CharacterDef>();

		this.Parse("Defs/Characters/Characters", (CSVParser.CSVFile file, CSVParser.CSVRow row) =>
		{
			var def = new CharacterDef(row.data);
			this.Add(def);
		});
		this.config = new CharacterConfigDef(this.ParseKeyValues("Defs/Characters/Config"));

		// unlockable and IsScoreUnlockable are separate tests, so a character can count toward
		// numTotalUnlockable without being in defsByUnlockScore, and the reverse.
		this.numTotalUnlockable = 0;
		this.defsByUnlockScore = new List<CharacterDef>();
		foreach (var def in this.defsList)
		{
			if (def.unlockable)
			{
				++this.numTotalUnlockable;
			}
			if (def.IsScoreUnlockable())
			{
				this.defsByUnlockScore.Add(def);
			}
		}
		// Sorts by GetUnlockScore, so the order reflects kids mode at load time and is not redone
		// when the flag changes. List.Sort is not stable, so characters with equal scores may come
		// out in either order.
		this.defsByUnlockScore.Sort((CharacterDef x, CharacterDef y) =>
		{
			return x.GetUnlockScore().CompareTo(y.GetUnlockScore());
		});
	}

	private void Add(CharacterDef def)
	{
		// The first character with an id wins; a duplicate is logged as a warning and dropped.
		if (this.defs.ContainsKey(def.id))
		{
			Debug.LogWarning(string.Format("duplicate character id {0}", def.id));
			return;
		}

		this.defs.Add(def.id, def);
		this.defsList.Add(def);
	}
	/// <summary>
	/// Has no null guard, so a null id throws from TryGetValue.
	/// </summary>
	public CharacterDef Get(string id)
	{
		CharacterDef def = null;
		this.defs.TryGetValue(id, out def);
		return def;
	}
}
