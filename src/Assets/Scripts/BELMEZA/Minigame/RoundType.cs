// The game's own missing enum: the kind of round being played (exactly 5 values: saves loop 0..4).
namespace BELMEZA.Minigame
{
public enum RoundType
{
    Normal,
    QuickPlay,
    DumbestOfTheDumb,
    Safety,
    Debug
}
}
