// The game's own missing enum: the overworld's day/night skin.
public enum TimeOfDay
{
    Day,
    Night
}
