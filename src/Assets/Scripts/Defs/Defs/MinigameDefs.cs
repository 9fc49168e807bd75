/*
 * Loads minigame defs keyed by id and grouped by minigame type, plus one per-type def that holds a
 * flag colour. Init parses the minigame table, then the type table. The Add overloads choose the
 * target map by the def's class, and the lookups return null, or an empty list, on a miss.
 */
using UnityEngine;
using System.Collections.Generic;

public class MinigameDef
{
	public readonly string id;
	public readonly BELMEZA.Minigame.MinigameType type;
	public readonly string titleLocaleId;
	public readonly float weight;
	public readonly ReleaseVersion releaseVersion;
	public readonly int fps;
	public readonly string name;

	public MinigameDef(string[] data)
	{
		this.id = data[0];
		this.type = Helpers.ParseEnum<BELMEZA.Minigame.MinigameType>(data[1]);
		this.titleLocaleId = data[2];
		// A blank weight or fps cell defaults to 0 instead of throwing.
		this.weight = string.IsNullOrEmpty(data[3]) ? 0.0f : System.Convert.ToSingle(data[3], System.Globalization.CultureInfo.InvariantCulture);
		this.releaseVersion = Helpers.ParseEnum<ReleaseVersion>(data[4]);
		this.fps = string.IsNullOrEmpty(data[5]) ? 0 : System.Convert.ToInt32(data[5]);

		// name is the id's last path segment, e.g. the id a/b/c gives c; an id with no slash is
		// used whole.
		int nameIndex = this.id.LastIndexOf("/");
		if (nameIndex >= 0)
		{
			this.name = this.id.Substring(nameIndex + 1);
		}
		else
		{
			this.name = this.id;
		}
	}
	public string GetResourcePath()
	{
		// Slashes in the id carry through, so ids map to subfolders under Minigames.
		return "Minigames/" + this.id;
	}
	public string GetTitle()
	{
		return LocManager.Instance.Get(LocManager.Categories.Overworld, this.titleLocaleId);
	}
}

public class MinigameTypeDef
{
	public readonly BELMEZA.Minigame.MinigameType type;
	public readonly Color flagColor;

	public MinigameTypeDef(string[] data)
	{
		this.type = Helpers.ParseEnum<BELMEZA.Minigame.MinigameType>(data[0]);
		this.flagColor = Helpers.ToColor(data[1]);
	}
}

public class MinigameDefs : BaseDefs
{
	public Dictionary<string, MinigameDef> defs;
	public Dictionary<BELMEZA.Minigame.MinigameType, List<MinigameDef>> defLists;
	public Dictionary<BELMEZA.Minigame.MinigameType, MinigameTypeDef> typeDefs;

	public MinigameDefs()
	{
	}

	public void Init()
	{
		this.Init("minigames");

		this.defs = new Dictionary<string, MinigameDef>();
		this.defLists = new Dictionary<BELMEZA.Minigame.MinigameType, List<MinigameDef>>();
		this.typeDefs = new Dictionary<BELMEZA.Minigame.MinigameType, MinigameTypeDef>();

		this.Parse("Defs/Minigames", (CSVParser.CSVFile file, CSVParser.CSVRow row) =>
		{
			this.Add(new MinigameDef(row.data));
		});
		this.Parse("Defs/MinigameTypes", (CSVParser.CSVFile file, CSVParser.CSVRow row) =>
		{
			this.Add(new MinigameTypeDef(row.data));
		});
	}
	private void Add(MinigameDef def)
	{
		// The first minigame with an id wins; a duplicate is kept out of both the id map and the
		// type list.
		if (this.defs.ContainsKey(def.id))
		{
			Debug.LogError(string.Format("duplicate minigame id '{0}'", def.id));
			return;
		}

		this.defs.Add(def.id, def);

		List<MinigameDef> defList;
		if (!this.defLists.TryGetValue(def.type, out defList))
		{
			defList = new List<MinigameDef>();
			this.defLists.Add(def.type, defList);
		}
		defList.Add(def);
	}
	private void Add(MinigameTypeDef def)
	{
		if (this.typeDefs.ContainsKey(def.type))
		{
			Debug.LogError(string.Format("duplicate minigame type '{0}'", def.type));
			return;
		}

		this.typeDefs.Add(def.type, def);
	}
	public MinigameDef Get(string id)
	{
		MinigameDef def = null;
		this.defs.TryGetValue(id, out def);
		return def;
	}
	public List<MinigameDef> GetMinigames(BELMEZA.Minigame.MinigameType type)
	{
		List<MinigameDef> defList = null;
		this.defLists.TryGetValue(type, out defList);
		// A new empty list is returned on a miss, so callers can iterate without a null check;
		// adding to that list registers nothing.
		return defList != null ? defList : new List<MinigameDef>();
	}
	/// <summary>
	/// Takes a type argument, so it is an overload beside object.GetType() rather than a
	/// replacement for it.
	/// </summary>
	public MinigameTypeDef GetType(BELMEZA.Minigame.MinigameType type)
	{
		MinigameTypeDef def = null;
		this.typeDefs.TryGetValue(type, out def);
		return def;
	}
}
