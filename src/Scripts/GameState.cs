// The game's own missing enum: the top-level game state (None first, so the first SetGameState(Intro) is a change).
public enum GameState
{
    None,
    Intro,
    Overworld,
    Interstitial,
    InMinigame,
    Faster,
    GameOver,
    Shop
}
