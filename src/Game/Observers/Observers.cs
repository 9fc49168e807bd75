// The game's event bus (missing from the scripts): one channel per event family, listeners removed by owner.
using UnityEngine;

public class Observers
{
    public static readonly Observers instance = new Observers();

    public static readonly GameObserver game = new GameObserver();
    public static readonly SystemObserver system = new SystemObserver();
    public static readonly MinigameObserver minigame = new MinigameObserver();

    public static void RemoveAll(object owner)
    {
        game.RemoveAll(owner);
        system.RemoveAll(owner);
        minigame.RemoveAll(owner);
    }

    // a play session starts without the listeners of an earlier one (Unity reloads the domain; a host restarting
    // the game in one process does not). Owner-less ones of static constructors (Analytics) go too: their class is
    // set up already, so they would fire from the new session's first Awake, before its singletons are built
    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)]
    private static void RemoveListeners()
    {
        game.RemoveAllListeners();
        system.RemoveAllListeners();
        minigame.RemoveAllListeners();
    }
}
