/*
 * Loads station defs into a map keyed by station type, which is parsed from each row's id.
 */
using UnityEngine;
using System.Collections.Generic;

public class StationDef
{
	public string id;
	public bool hasStars;
	public int requiredStar1Score;
	public int requiredStar2Score;
	public int requiredStar3Score;

	public StationDef(string[] data)
	{
		this.id = data[0];
		this.hasStars = Helpers.ParseBool(data[1]);
		// The three star thresholds are read as given; their order is not checked.
		this.requiredStar1Score = System.Convert.ToInt32(data[2]);
		this.requiredStar2Score = System.Convert.ToInt32(data[3]);
		this.requiredStar3Score = System.Convert.ToInt32(data[4]);
	}
}

public class StationDefs : BaseDefs
{
	public Dictionary<StationType, StationDef> defs;

	public StationDefs()
	{
	}

	public void Init()
	{
		this.Init("station");

		this.defs = new Dictionary<StationType, StationDef>();
		this.Parse("Defs/Stations", (CSVParser.CSVFile file, CSVParser.CSVRow row) =>
		{
			// A repeated type overwrites the earlier def, unlike the other loaders, which keep the
			// first.
			var type = Helpers.ParseEnum<StationType>(row.id);
			this.defs[type] = new StationDef(row.data);
		});
	}
}
