// The game's own missing enum: a map station (saves loop 0..10: Unknown first, None last).
public enum StationType
{
	Unknown = 0,
	Extreme,
	Medieval,
	Outdoors,
	Rio,
	Track,
	Space,
	Water,
	Winter,
	School,
	DumbestOfTheDumb,
	None
}
