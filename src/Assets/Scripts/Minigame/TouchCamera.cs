/*
 * Turns the primary mouse button or touch into drags and taps on scene objects, once per frame.
 * Update records when the button went down. While the button is held or released and the pointer
 * is not over UI, it passes the pointer to CheckTouchPosition. That method samples extra points
 * along fast moves, finds the object under each point and feeds it to DragUpdate and
 * TouchableUpdate. Drag state lives in fields across frames until EndCurrentDrag clears it.
 * EndCurrentDrag runs on release, on pause, when a slippy drag crosses onto another object, or
 * when the object's end condition says so.
 */
using UnityEngine;
using BELMEZA.Minigame;

public class TouchCamera : MinigameEventListener
{
    [SerializeField]
    private Camera childCamera;

    /// <summary>
    /// Read with Time.fixedTime, so the TapAndRelease window is measured on the fixed-step clock.
    /// </summary>
    private float timeOfMouseDown;
    public Vector3 lastTouchHitPos { get; private set; }
    /// <summary>
    /// Screen position of the previous sample, used as the other end when a long move is split into
    /// midpoints.
    /// </summary>
    private Vector3 lastTouchPos;
    /// <summary>
    /// Object position minus the pointer's world position at drag start, so the object keeps its
    /// grab point instead of snapping its pivot to the pointer.
    /// </summary>
    private Vector3 dragOffset;
    private GameObject draggedGO;

    [SerializeField]
    private float subdivideCheckInches = 0.5f;
    /// <summary>
    /// Squared pixel distance, compared with sqrMagnitude so no square root is taken each sample.
    /// </summary>
    private float subdivideCheckDistSqr;

    [SerializeField]
    private float tapAndReleaseTime = 0.2f;

    private bool paused;

    private IDWDraggable draggedInterface;

    private IDWDragConditionValidDrag dragConditionValid;
    private IDWDragConditionEnd dragConditionEnd;


    public Camera camera
    {
        get
        {
            return childCamera;
        }
    }

    protected override void Awake()
    {
        base.Awake();

        // Inches times pixels per inch gives pixels. For example, 0.5 inches at 326 dpi is 163
        // pixels, stored squared as 26569.
        float subdivideCheckDist = subdivideCheckInches * Screen.dpi;
        subdivideCheckDistSqr = (subdivideCheckDist * subdivideCheckDist);
    }

    void Update()
    {
        if (paused)
            return;

        if (Input.GetMouseButtonDown(0))
            timeOfMouseDown = Time.fixedTime;

        // The release frame is included so Release and TapAndRelease touchables can see the
        // button-up before the drag is ended below.
        if (Input.GetMouseButton(0) ||
            Input.GetMouseButtonUp(0))
        {
            if (!ExtensionMethods.IsOverUI())
            {
                CheckTouchPosition(Input.mousePosition);
            }
        }

        // This runs after CheckTouchPosition, so the drag gets its final DragUpdate on the release
        // frame before OnDragEnd.
        if (Input.GetMouseButtonUp(0))
        {
            EndCurrentDrag();
        }
    }

    private void CheckTouchPosition(Vector3 _touchPos)
    {
        // On devices flagged as iPhoneX, a touch outside the safe zone is dropped entirely, and
        // lastTouchPos is not updated.
        if (iPhoneXCompliance.iPhoneX && !iPhoneXCompliance.IsPosInSafeZone(_touchPos))
            return;

        // On frames other than the press, a jump longer than the threshold first processes the
        // midpoint, which may split again. With threshold 163 px, a move from x 0 to x 400 samples
        // x 100, then x 200, then x 400. The press frame skips this so there is no interpolation
        // from where the last touch ended.
        if (!Input.GetMouseButtonDown(0) &&
            (_touchPos - lastTouchPos).sqrMagnitude > subdivideCheckDistSqr)
        {
            CheckTouchPosition((_touchPos + lastTouchPos) * 0.5f);
        }

        lastTouchPos = _touchPos;

        // Only hit testing uses the sampled point. DragUpdate reads Input.mousePosition itself, so
        // the drag follows the real pointer at each sample.
        GameObject touchedGameObject = CheckForTouchingGameObject(_touchPos);
        DragUpdate(touchedGameObject);

        // Drag handling has already run, so an empty hit still moves an active drag, but no
        // touchable is processed.
        if (!touchedGameObject)
            return;

        TouchableUpdate(touchedGameObject);
    }

    private void TouchableUpdate(GameObject _touched)
    {
        // Only a TouchableObject on the hit object itself counts, and a disabled one is ignored.
        TouchableObject tapObject = _touched.GetComponent<TouchableObject>();
        if (tapObject)
        {
            if (!tapObject.enabled)
                return;
            InteractWithTouchable(tapObject);
            return;
        }
    }

    private void DragUpdate(GameObject _touched)
    {
        if (draggedInterface != null)
        {
            // An active drag stays at its object's own z, whatever depth the screen-to-world
            // conversion gives.
            Vector3 pos = Get3DPos(Input.mousePosition);
            pos.z = draggedGO.transform.position.z;

            // A slippy drag ends when the pointer hits a different object. Hitting nothing does
            // not end it.
            if (draggedInterface.IsSlippy() &&
                _touched &&
                _touched != draggedGO)
            {
                EndCurrentDrag();
                return;
            }

            if (dragConditionEnd != null &&
                dragConditionEnd.ShouldDragEnd())
            {
                EndCurrentDrag();
                return;
            }

            // An invalid position skips this frame's move and OnDragUpdate, but the drag stays
            // active.
            if (dragConditionValid != null &&
                !dragConditionValid.IsValidDrag(pos))
            {
                return;
            }

            // When AutoMove is false, the object does not move here and only OnDragUpdate receives
            // the pointer.
            if (draggedInterface.AutoMove())
            {
                draggedGO.transform.position = pos + dragOffset;
            }
            draggedInterface.OnDragUpdate(pos);
            return;
        }

        if (!_touched)
            return;

        IDWDraggable draggedInterfaceCandidate = _touched.GetComponent<IDWDraggable>();
        if (draggedInterfaceCandidate != null)
        {
            // The condition components are taken from the candidate before deciding whether a drag
            // starts.
            dragConditionValid = _touched.GetComponent<IDWDragConditionValidDrag>();
            dragConditionEnd = _touched.GetComponent<IDWDragConditionEnd>();

            // A non-slippy draggable starts only on the press frame. A slippy one also starts when
            // a held pointer slides onto it.
            bool initiateDrag = (draggedInterfaceCandidate.IsSlippy() || Input.GetMouseButtonDown(0));
            if (initiateDrag)
            {
                draggedInterface = draggedInterfaceCandidate;
                draggedGO = _touched;
                Vector3 pos = Get3DPos(Input.mousePosition);
                pos.z = draggedGO.transform.position.z;
                // Example: object at (2,1), pointer at (1.5,1) gives offset (0.5,0). A later
                // pointer at (3,1) places the object at (3.5,1).
                dragOffset = draggedGO.transform.position - pos;
                draggedInterfaceCandidate.OnDragBegin(pos, this);
            }
        }
    }

    /// <summary>
    /// Does nothing when no drag is active, so Update, pause and DragUpdate can all call it. The
    /// drag receives the pointer's current world position on end.
    /// </summary>
    public void EndCurrentDrag()
    {
        if (draggedInterface != null)
        {
            draggedInterface.OnDragEnd(Get3DPos(Input.mousePosition));
            draggedInterface = null;
            dragConditionValid = null;
            draggedGO = null;
        }
    }

    /// <summary>
    /// Tap fires on the press frame and Release on the up frame. TapAndRelease fires on release
    /// within tapAndReleaseTime of the press: down at 3.0 and up at 3.15 fires against 3.2.
    /// DragOver fires on every processed sample. Swipe types poll TouchGestures for each sample.
    /// </summary>
    private void InteractWithTouchable(TouchableObject touchable)
    {
        switch (touchable.interactType)
        {
            case TouchableObject.InteractTypes.Tap:
                if (Input.GetMouseButtonDown(0))
                    touchable.Interact();
                break;
            case TouchableObject.InteractTypes.Release:
                if (Input.GetMouseButtonUp(0))
                    touchable.Interact();
                break;
            case TouchableObject.InteractTypes.TapAndRelease:
                if (Input.GetMouseButtonUp(0) && Time.fixedTime < timeOfMouseDown + tapAndReleaseTime)
                    touchable.Interact();
                break;
            case TouchableObject.InteractTypes.DragOver:
                touchable.Interact();
                break;
            case TouchableObject.InteractTypes.SwipeUp:
                {
                    GestureTypes gesture = TouchGestures.instance.UpdateGestures();
                    if (gesture == GestureTypes.SwipeUp)
                        touchable.Interact();
                }
                break;
            case TouchableObject.InteractTypes.SwipeDown:
                {
                    GestureTypes gesture = TouchGestures.instance.UpdateGestures();
                    if (gesture == GestureTypes.SwipeDown)
                        touchable.Interact();
                }
                break;
            case TouchableObject.InteractTypes.SwipeLeft:
                {
                    GestureTypes gesture = TouchGestures.instance.UpdateGestures();
                    if (gesture == GestureTypes.SwipeLeft)
                        touchable.Interact();
                }
                break;
            case TouchableObject.InteractTypes.SwipeRight:
                {
                    GestureTypes gesture = TouchGestures.instance.UpdateGestures();
                    if (gesture == GestureTypes.SwipeRight)
                        touchable.Interact();
                }
                break;
            case TouchableObject.InteractTypes.SwipeAny:
                {
                    GestureTypes gesture = TouchGestures.instance.UpdateGestures();
                    if (gesture == GestureTypes.SwipeDown ||
                        gesture == GestureTypes.SwipeLeft ||
                        gesture == GestureTypes.SwipeRight ||
                        gesture == GestureTypes.SwipeUp)
                        touchable.Interact();
                }
                break;
            default:
                // An interact type with no case here throws, so a new enum value must be added to
                // this switch.
                throw new UnityException("Unhandled Touchable Object Interact Type " + touchable.interactType);
        }
    }

    public GameObject CheckForTouchingGameObject(Vector3 _position)
    {
        // 2D colliders are tested first at the world point with z dropped. The 3D raycast is tried
        // only when none overlaps.
        Vector2 worldPoint = Get3DPos(_position);
        Collider2D _collider = Physics2D.OverlapPoint(worldPoint);

        if (_collider)
        {
            // lastTouchHitPos changes only on a hit, so after a miss it still holds the previous
            // hit.
            this.lastTouchHitPos = worldPoint;
            return _collider.gameObject;
        }
        else
        {
            Ray ray = childCamera.ScreenPointToRay(_position);
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit))
            {
                GameObject _gameObject = hit.transform.gameObject;

                if (_gameObject == null)
                {
                    Debug.LogError("Raycast hit but GameObject was null - this should not happen!!");
                }

                this.lastTouchHitPos = hit.point;
                return _gameObject;
            }
            else
            {
                return null;
            }
        }
    }

    public Vector3 Get3DPos(Vector3 _touchPos)
    {
        // The input's z is kept. Drag code then overwrites z with the dragged object's z.
        return childCamera.ScreenToWorldPoint(_touchPos);
    }

    /// <summary>
    /// Pausing ends any drag so the draggable gets OnDragEnd. Update ignores input until unpaused.
    /// </summary>
    void MinigamePaused(bool _paused)
    {
        paused = _paused;
        if (paused)
        {
            EndCurrentDrag();
        }
    }

    public override BELMEZA.Minigame.MinigameEventListener.OnMinigamePaused GetMinigamePaused()
    {
        // The base listener calls this delegate to deliver pause changes.
        return MinigamePaused;
    }
}
