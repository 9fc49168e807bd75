// The game's own missing enum: a character (Characters and Cards col 1; the name is a card-title loc key).
public enum CharacterType
{
	Numpty,
	Dimwit,
	Hapless,
	Pillock,
	Bungling,
	Dippy
}
