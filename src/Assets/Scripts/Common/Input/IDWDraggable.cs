// The game's own drag protocol (absent from the scripts): what TouchCamera drives on the object under the finger.
using UnityEngine;

public interface IDWDraggable
{
    void OnDragBegin(Vector3 _pos, TouchCamera _camera);
    void OnDragUpdate(Vector3 _pos);
    void OnDragEnd(Vector3 _pos);

    /// <summary>
    /// The drag starts by sliding onto the object and ends by sliding off it
    /// </summary>
    bool IsSlippy();

    /// <summary>
    /// TouchCamera moves the object with the finger
    /// </summary>
    bool AutoMove();
}

public interface IDWDragConditionCanDrag
{
    bool CanDrag();
}

public interface IDWDragConditionEnd
{
    /// <summary>
    /// TouchCamera ends the drag when this is true
    /// </summary>
    bool ShouldDragEnd();
}

public interface IDWDragConditionValidDrag
{
    /// <summary>
    /// TouchCamera skips the drag update when this is false
    /// </summary>
    bool IsValidDrag(Vector3 _pos);
}
