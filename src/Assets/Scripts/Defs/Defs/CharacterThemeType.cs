// The game's own missing enum: a character's theme (Characters col 2; None = any theme).
public enum CharacterThemeType
{
	None,
	Classic,
	Sports
}
