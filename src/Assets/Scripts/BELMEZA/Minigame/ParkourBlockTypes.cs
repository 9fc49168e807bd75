// The game's own missing enum: a block of the parkour level generator.
namespace BELMEZA.Minigame
{
    public enum ParkourBlockTypes
    {
        Platform,
        AnimalTrap
    }
}
