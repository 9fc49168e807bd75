using System.Collections.Generic;

namespace UPS
{
// Use this for tracking total duration in areas/screens (eg ballroom => model select => showroom)
public class AreaTracker
{
	public delegate void OnEnterF(string id, Area area);
	public delegate void OnExitF(string id, Area area);

	public class Area
	{
		public float duration;
		public bool active;
	};

	private Dictionary<string, Area> areas = new Dictionary<string, Area>();

	public OnEnterF onEnter;
	public OnExitF onExit;

	public AreaTracker()
	{
	}

	public bool Enter(string id)
	{
		// Find the area
		var area = GetOrCreate(id);

		// Skip if already active
		if (area.active)
		{
			return false;
		}

		// Enter the area (or reactivate it)
		area.duration = 0.0f;
		area.active = true;

		if (onEnter != null)
		{
			onEnter (id, area);
		}

		return true;
	}

	public bool Exit(string id)
	{
		// Find the area
		var area = GetOrCreate (id);

		// Skip if not active
		if (!area.active)
		{
			return false;
		}

		// Exit the area
		area.active = false;

		// The area is already inactive but its duration is kept, so handlers can read the visit
		// length.
		if (onExit != null)
		{
			onExit (id, area);
		}

		return true;
	}

	// Get or create the entry
	private Area GetOrCreate(string id)
	{
		Area area;
		if (!areas.TryGetValue (id, out area))
		{
			area = new Area ();
			areas [id] = area;
		}

		return area;
	}

	public void Tick(float dt)
	{
		// This travels all areas all the time, use sparingly!
		foreach (var kv in areas)
		{
			var area = kv.Value;

			if (!area.active)
			{
				// Long time no see!
				continue;
			}

			area.duration += dt;
		}
	}
}
}
