// The game's event bus (missing from the scripts): one channel per event family, listeners removed by owner.
// The bus object sits in the Intro scene; until it wakes, `instance` is null (Analytics then skips user attributes).
using UnityEngine;

public class Observers : MonoBehaviour
{
    public static Observers instance;

    public static readonly GameObserver game = new GameObserver();
    public static readonly SystemObserver system = new SystemObserver();
    public static readonly MinigameObserver minigame = new MinigameObserver();

    void Awake()
    {
        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public static void RemoveAll(object owner)
    {
        game.RemoveAll(owner);
        system.RemoveAll(owner);
        minigame.RemoveAll(owner);
    }

    // a play session starts without the owned listeners of an earlier one (Unity reloads the domain;
    // a host restarting the game in one process does not); owner-less listeners of static constructors stay
    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)]
    private static void RemoveOwnedListeners()
    {
        game.RemoveAllOwned();
        system.RemoveAllOwned();
        minigame.RemoveAllOwned();
    }
}
