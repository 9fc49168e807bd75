// The game-flow channel of the Observers bus and its events (missing from the scripts).
using BELMEZA.Minigame;

public class GameObserver : ObserverChannel
{
    public class ExtraLifePopup : IEvent
    {
        public RoundStartParams roundParams;
    }

    public class GameInitialised : IEvent
    {
    }

    public class MapCharacterInteraction : IEvent
    {
        public CharacterDef def;
    }

    public class MinigameComplete : IEvent
    {
        public MinigameResults results;
    }

    public class MinigameRoundStarted : IEvent
    {
        public RoundStartParams startParams;
    }

    public class MinigameStarted : IEvent
    {
        public RoundStartParams roundParams;
        public MiniGame minigame;
    }

    public class NewRoundMinigameScore : IEvent
    {
        public int score;
        public int numStars;
        public int numStarsPrev;
        public RoundType roundType;
        public MinigameType minigameType;
        public StationType station;
    }

    public class QuickPlayKeepGoing : IEvent
    {
        public RoundStartParams roundParams;
    }

    public class RewardPopupBegin : IEvent
    {
    }

    public class RewardPopupComplete : IEvent
    {
    }

    public class RoundComplete : IEvent
    {
        public MinigameRoundResults results;
    }

    public class StationStarHighscore : IEvent
    {
        public StationType station;
        public int numStars;
        public int numStarsPrev;
    }

    public class ToggleKidsMode : IEvent
    {
        public bool enabled;
    }
}
