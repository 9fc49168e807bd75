// The game's own missing enum: how a minigame set is queued (in its own order, or shuffled by weight).
namespace BELMEZA.Minigame
{
public enum MinigameOrder
{
    InOrder,
    WeightedRandom
}
}
