// The game's own missing enum: a recognised touch gesture.
public enum GestureTypes
{
    None,
    SwipeUp,
    SwipeDown,
    SwipeLeft,
    SwipeRight
}
