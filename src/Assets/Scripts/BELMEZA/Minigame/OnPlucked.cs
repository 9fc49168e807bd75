// The game's own missing delegate: called when a pluckable object is plucked.
namespace BELMEZA.Minigame
{
	public delegate void OnPlucked(PluckableObject plucked);
}
