// The game's own missing delegate: called when a foraging rock is clicked.
namespace BELMEZA.Minigame
{
    public delegate void OnRockClicked(ForagingRock rock);
}
