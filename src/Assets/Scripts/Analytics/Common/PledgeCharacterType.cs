// The game's own missing enum: the character of the daily safety pledge (0 = none pledged yet).
public enum PledgeCharacterType
{
    None,
    Numpty,
    Dimwit,
    Hapless
}
