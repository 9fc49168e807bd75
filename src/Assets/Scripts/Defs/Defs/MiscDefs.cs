/*
 * Loads interstitial life defs keyed by id and builds a config object from a key-value table. The
 * config constructor reads no keys from the dictionary it receives, but parsing that table still
 * records its hash in the base save.
 */
using UnityEngine;
using System.Collections.Generic;


public class InterstitialLifeDef
{
	public readonly string id;
	public readonly string path;
	public readonly float selectWeight;
	public readonly float spacing;
	public readonly string audio;

	public InterstitialLifeDef(string[] data)
	{
		this.id = data[0];
		this.path = data[1];
		// Both floats are parsed with the invariant culture, so the decimal separator does not
		// depend on the device locale.
		this.selectWeight = System.Convert.ToSingle(data[2], System.Globalization.CultureInfo.InvariantCulture);
		this.spacing = System.Convert.ToSingle(data[3], System.Globalization.CultureInfo.InvariantCulture);
		this.audio = data[4];
	}
}

public class MiscConfigDef
{
	public MiscConfigDef(Dictionary<string, string> config)
	{
	}
	public string Get(Dictionary<string, string> config, string key)
	{
		// Logs a missing key and returns null.
		string value;
		if (!config.TryGetValue(key, out value))
		{
			Debug.LogError(string.Format("Failed to find card config key '{0}'", key));
		}
		return value;
	}
}

public class MiscDefs : BaseDefs
{
	public Dictionary<string, InterstitialLifeDef> interstitialLifeDefs;
	public MiscConfigDef config;

	public MiscDefs()
	{
	}

	public void Init()
	{
		this.Init("misc");

		this.interstitialLifeDefs = new Dictionary<string, InterstitialLifeDef>();

		this.Parse("Defs/Misc/InterstitialLives", (CSVParser.CSVFile file, CSVParser.CSVRow row) =>
		{
			var def = new InterstitialLifeDef(row.data);
			this.Add(def);
		});
		this.config = new MiscConfigDef(this.ParseKeyValues("Defs/Misc/Config"));
	}

	private void Add(InterstitialLifeDef def)
	{
		// The first entry with an id wins; a duplicate is logged as a warning and dropped.
		if (this.interstitialLifeDefs.ContainsKey(def.id))
		{
			Debug.LogWarning(string.Format("duplicate interstitial life path/id {0}", def.id));
			return;
		}

		this.interstitialLifeDefs.Add(def.id, def);
	}
	public InterstitialLifeDef GetInterstitialLife(string id)
	{
		// Has no null guard, so a null id throws from TryGetValue.
		InterstitialLifeDef def = null;
		this.interstitialLifeDefs.TryGetValue(id, out def);
		return def;
	}
}
