// The game's own missing enum: a minigame's theme (saves loop 0..11, so Train and WheelOfMisfortune come before TrainSafety).
namespace BELMEZA.Minigame
{
public enum MinigameType
{
    None,
    Extreme,
    Medieval,
    Outdoors,
    Rio,
    Track,
    Space,
    Water,
    Winter,
    School,
    Train,
    WheelOfMisfortune,
    TrainSafety
}
}
