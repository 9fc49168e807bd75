// The game's own missing enum: a card set (Cards col 2; None = any set).
public enum CardSetType
{
	None,
	Classic,
	Sports
}
