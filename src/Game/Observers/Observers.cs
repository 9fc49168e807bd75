// The game's event bus (missing from the scripts): one channel per event family, listeners removed by owner.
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
}
