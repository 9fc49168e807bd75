// The game's own missing enum: an event channel (the name prefixes "Observer" in event type names).
public enum ObserverType
{
    Game,
    Minigame,
    System
}
