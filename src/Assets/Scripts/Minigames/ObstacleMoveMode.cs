// The game's own missing enum: how a parachute obstacle moves.
public enum ObstacleMoveMode
{
    Skiier,
    Hammer,
    Seagull
}
