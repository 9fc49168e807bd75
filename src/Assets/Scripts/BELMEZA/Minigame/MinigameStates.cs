// The game's own missing enum: a minigame's state machine, plus the callback keys Started/Paused/Unpaused.
namespace BELMEZA.Minigame
{
public enum MinigameStates
{
    NoLoaded,
    NotStarted,
    ShowingIntro,
    PreGameDelay,
    InPlay,
    Success,
    Fail,
    PostGameDelayVictory,
    PostGameDelayDefeat,
    PostGameDelay,
    ShowingOutro,
    Started,
    Paused,
    Unpaused
}
}
