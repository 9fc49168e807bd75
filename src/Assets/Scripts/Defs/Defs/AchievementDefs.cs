/*
 * Loads achievement definitions and their groups from CSV resources into lookup tables, then
 * checks them. AchievementDefs.Init first runs the base Init to load saved CSV hashes. It then
 * parses the group table, followed by eight achievement tables, and Add files each typed def by id
 * into allDefs and allDefsList, and also into dailyDefsList when the def is flagged daily. A
 * key-value table becomes AchievementsConfigDef. After parsing, every def is checked for a group
 * id and a non-null group, and a one-shot listener later checks each def's description locale id.
 */
using UnityEngine;
using System.Collections.Generic;

public class CustomAchievementDef : AchievementDef
{
	public readonly System.Type conditionType;
	public readonly string[] context;

	public CustomAchievementDef(string[] data) : base(data)
	{
		// The first column after the base offset names a condition class, and the suffix is
		// appended, so a cell of Foo looks up the type FooAchievement. Type.GetType with a plain
		// name searches only the calling assembly and mscorlib, and returns null when nothing
		// matches; that null is logged but kept in conditionType.
		string conditionTypeString = string.Format("{0}Achievement", data[kOffset + 0]);
		this.conditionType = System.Type.GetType(conditionTypeString);
		
		if (this.conditionType == null)
		{
			Debug.LogError(string.Format("failed to find custom achievement type '{0}'", conditionTypeString));
		}

		// A null context cell becomes an empty string, so Split yields a one-element array holding
		// an empty string rather than an empty array.
		string rawContext = data[kOffset + 1];
		if (rawContext == null)
		{
			rawContext = string.Empty;
		}

		this.context = rawContext.Split('&');
	}

	public override AchievementConditionType GetConditionType()
	{
		return AchievementConditionType.Custom;
	}

	public override Dictionary<string, object> ToDictionary()
	{
		var dict = new Dictionary<string, object>();
		// Stores the resolved Type object itself, not its name, under condition, and the split
		// context array as is.
		dict.Add("condition", this.conditionType);
		dict.Add("context", this.context);
		return dict;
	}
}

public class AchievementGroupDef
{
	public readonly string id;
	public readonly AchievementCategoryType category;
	public readonly int maxCountInDailySet;

	/// <summary>
	/// Reads the row by position: id, the category enum name, then the integer cap; Convert.ToInt32
	/// throws FormatException on a non-numeric cap cell.
	/// </summary>
	public AchievementGroupDef(string[] data)
	{
		this.id = data[0];
		this.category = Helpers.ParseEnum<AchievementCategoryType>(data[1]);
		this.maxCountInDailySet = System.Convert.ToInt32(data[2]);
	}
}

public class AchievementsConfigDef
{
	public readonly int dailyPoolDuration;
	public readonly int numDaily;
	public Dictionary<AchievementCategoryType, int> dailyMaxCategoryCount;

	public AchievementsConfigDef(Dictionary<string, string> config)
	{
		this.dailyPoolDuration = System.Convert.ToInt32(this.Get(config, "daily_pool_duration"));
		this.numDaily = System.Convert.ToInt32(this.Get(config, "num_daily"));
		this.dailyMaxCategoryCount = new Dictionary<AchievementCategoryType, int>();
		// Casts the values 1 through 5 to the category enum and reads one key for each, e.g. value
		// 1 reads daily_max_category_count_ followed by that member's name; value 0 and anything
		// above 5 are never read.
		for (int i = 1; i < 6; ++i)
		{
			AchievementCategoryType category = (AchievementCategoryType)i;
			string key = "daily_max_category_count_" + category.ToString();
			this.dailyMaxCategoryCount[category] = System.Convert.ToInt32(this.Get(config, key));
		}
	}

	/// <summary>
	/// Logs a missing key and returns null. Convert.ToInt32 on null returns 0, so a missing numeric
	/// key in this config quietly becomes 0.
	/// </summary>
	public string Get(Dictionary<string, string> config, string key)
	{
		string value;
		if (!config.TryGetValue(key, out value))
		{
			Debug.LogError(string.Format("Failed to find config key '{0}'", key));
		}
		return value;
	}
}

public class AchievementDefs : BaseDefs
{
	public Dictionary<string, AchievementDef> allDefs;
	public Dictionary<string, AchievementGroupDef> groupDefs;
	public List<AchievementDef> allDefsList;
	public List<AchievementDef> dailyDefsList;
	public AchievementsConfigDef config;

	public AchievementDefs()
	{
	}

	public void Init()
	{
		// Must run before any Parse call, because the base OnParseFile writes into the save root
		// that this loads.
		this.Init("achievements");

		this.allDefs = new Dictionary<string, AchievementDef>();
		this.groupDefs = new Dictionary<string, AchievementGroupDef>();
		this.allDefsList = new List<AchievementDef>();
		this.dailyDefsList = new List<AchievementDef>();

		this.Parse("Defs/Achievements/Groups", (CSVParser.CSVFile file, CSVParser.CSVRow row) =>
		{
			this.AddGroup(new AchievementGroupDef(row.data));
		});
		this.Parse("Defs/Achievements/Stars", (CSVParser.CSVFile file, CSVParser.CSVRow row) =>
		{
			this.Add(new StarAchievementDef(row.data));
		});
		this.Parse("Defs/Achievements/Totals", (CSVParser.CSVFile file, CSVParser.CSVRow row) =>
		{
			this.Add(new TotalAchievementDef(row.data));
		});
		this.Parse("Defs/Achievements/Highscores", (CSVParser.CSVFile file, CSVParser.CSVRow row) =>
		{
			this.Add(new HighscoreAchievementDef(row.data));
		});
		this.Parse("Defs/Achievements/Events", (CSVParser.CSVFile file, CSVParser.CSVRow row) =>
		{
			this.Add(new EventAchievementDef(row.data));
		});
		this.Parse("Defs/Achievements/FinishMinigames", (CSVParser.CSVFile file, CSVParser.CSVRow row) =>
		{
			this.Add(new FinishMinigameAchievementDef(row.data));
		});
		this.Parse("Defs/Achievements/Custom", (CSVParser.CSVFile file, CSVParser.CSVRow row) =>
		{
			this.Add(new CustomAchievementDef(row.data));
		});
		this.Parse("Defs/Achievements/Characters", (CSVParser.CSVFile file, CSVParser.CSVRow row) =>
		{
			this.Add(new CharacterAchievementDef(row.data));
		});
		this.Parse("Defs/Achievements/Cards", (CSVParser.CSVFile file, CSVParser.CSVRow row) =>
		{
			this.Add(new CardAchievementDef(row.data));
		});
		// The config table is read after all achievement rows, through ParseKeyValues, so its hash
		// is tracked like the other tables.
		this.config = new AchievementsConfigDef(this.ParseKeyValues("Defs/Achievements/Config"));

		// verify the groups
		foreach (var def in allDefs.Values)
		{
			// Problems here are only logged; a def without a valid group stays in every
			// collection.
			if (string.IsNullOrEmpty(def.groupId))
			{
				Debug.LogError(string.Format("achievement '{0}' is missing a group. all achievements require a group id", def.id));
				continue;
			}
			if (def.group == null)
			{
				Debug.LogError(string.Format("failed to find group '{0}' for achievement '{1}'", def.groupId, def.id));
				continue;
			}
		}

		// verify the locales. has to happen on the delayed refresh locales event
		Observers.system.ListenOnce<SystemObserver.RefreshLocales>(this, (ev) =>
		{
			// The listener fires once, so later locale refreshes do not repeat this check, and a
			// missing description id is only a warning.
			foreach (var def in allDefs.Values)
			{
				var exists = LocManager.Instance.Contains(LocManager.Categories.Achievements, def.GetDescLocaleId());
				if (!exists)
				{
					Debug.LogWarning(string.Format("achievement '{0}' has a missing locale id '{1}'", def.id, def.GetDescLocaleId()));
				}
			}
		});
	}
	/// <summary>
	/// The first def with a given id wins. Later duplicates are logged and kept out of all three
	/// collections, so allDefs and allDefsList stay in step, in parse order.
	/// </summary>
	private void Add(AchievementDef def)
	{
		if (this.allDefs.ContainsKey(def.id))
		{
			Debug.LogError(string.Format("Found duplicate achievement id '{0}'", def.id));
			return;
		}

		this.allDefs.Add(def.id, def);
		this.allDefsList.Add(def);

		if (def.daily)
		{
			this.dailyDefsList.Add(def);
		}
	}
	/// <summary>
	/// Same first-wins rule as Add: a duplicate group id is logged and dropped.
	/// </summary>
	private void AddGroup(AchievementGroupDef def)
	{
		if (this.groupDefs.ContainsKey(def.id))
		{
			Debug.LogError(string.Format("Found duplicate achievement group id '{0}'", def.id));
			return;
		}

		this.groupDefs.Add(def.id, def);
	}
	public AchievementDef Get(string id)
	{
		// Returns null for a null id before the lookup, because Dictionary.TryGetValue throws on a
		// null key; an unknown id also yields null.
		if (id == null)
		{
			return null;
		}
		AchievementDef def = null;
		this.allDefs.TryGetValue(id, out def);
		return def;
	}
	public AchievementGroupDef GetGroup(string id)
	{
		// Same null guard as Get, for the group table.
		if (id == null)
		{
			return null;
		}
		AchievementGroupDef def = null;
		this.groupDefs.TryGetValue(id, out def);
		return def;
	}
}
