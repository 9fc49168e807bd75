// The game's own missing enum: the release a minigame came with (Minigames col 4).
public enum ReleaseVersion
{
	Original
}
