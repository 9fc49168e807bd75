// The game's own missing enum: which collision message a relay passes on.
public enum CollisionOverlapType
{
    Enter,
    Stay,
    Exit
}
