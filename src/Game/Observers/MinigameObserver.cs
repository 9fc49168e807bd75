// The in-minigame channel of the Observers bus and its events (missing from the scripts).
using BELMEZA.Minigame;

public class MinigameObserver : ObserverChannel
{
    public class PluckFeather : IEvent
    {
        public PluckableObject feather;
    }

    public class SpinWheelOfMisfortune : IEvent
    {
        public MinigameWheelOfMisfortune.WOMPrizes prize;
        public bool success;
    }
}
