// The game's own TouchGestures (absent from the scripts): swipe and twist recogniser shared by every caller.
using UnityEngine;

/// <summary>
/// Recognises swipes on the single-touch path and the twist of the touches. Evaluated once per frame so that
/// every caller polling it in a frame sees the same gesture.
/// </summary>
public class TouchGestures : MonoBehaviour
{
    private static TouchGestures sInstance;

    public static TouchGestures instance
    {
        get
        {
            if (sInstance == null)
            {
                sInstance = new GameObject("TouchGestures").AddComponent<TouchGestures>();
            }
            return sInstance;
        }
    }

    [SerializeField]
    private float swipeInches = 0.3f;

    private int evaluatedFrame = -1;
    private GestureTypes gesture = GestureTypes.None;

    private bool trackingSwipe;
    private Vector2 swipeStartPos;

    private int turnTouchCount;
    private int turnFingerA, turnFingerB;
    private float lastTurnVectorAngle;

    /// <summary>
    /// Twist in degrees since the touch began (counter-clockwise positive), 0 without a touch
    /// </summary>
    public float TurnAngle { get; private set; }

    /// <summary>
    /// Twist in degrees during this frame
    /// </summary>
    public float TurnDelta { get; private set; }

    private void Awake()
    {
        if (sInstance == null)
        {
            sInstance = this;
        }
    }

    private void Update()
    {
        Evaluate();
    }

    public GestureTypes UpdateGestures()
    {
        Evaluate();
        return gesture;
    }

    public void Calculate()
    {
        Evaluate();
    }

    public void ResetGestures()
    {
        gesture = GestureTypes.None;
        trackingSwipe = false;
        turnTouchCount = 0;
        TurnAngle = 0f;
        TurnDelta = 0f;
    }

    private void Evaluate()
    {
        if (evaluatedFrame == Time.frameCount)
            return;

        evaluatedFrame = Time.frameCount;
        gesture = GestureTypes.None;

        UpdateSwipe();
        UpdateTurn();
    }

    /// <summary>
    /// A press that moves further than swipeInches (while held or at release) is one swipe in its dominant direction
    /// </summary>
    private void UpdateSwipe()
    {
        Vector2 pos = Input.mousePosition;

        if (Input.GetMouseButtonDown(0))
        {
            trackingSwipe = true;
            swipeStartPos = pos;
        }

        if (!trackingSwipe)
            return;

        if (Input.GetMouseButton(0) || Input.GetMouseButtonUp(0))
        {
            Vector2 delta = pos - swipeStartPos;
            if (delta.magnitude > swipeInches * Screen.dpi)
            {
                if (Mathf.Abs(delta.x) > Mathf.Abs(delta.y))
                    gesture = delta.x > 0f ? GestureTypes.SwipeRight : GestureTypes.SwipeLeft;
                else
                    gesture = delta.y > 0f ? GestureTypes.SwipeUp : GestureTypes.SwipeDown;

                trackingSwipe = false;
            }
        }

        if (!Input.GetMouseButton(0))
        {
            trackingSwipe = false;
        }
    }

    /// <summary>
    /// Two touches twist the line between them; a single touch twists around the centre of the screen
    /// </summary>
    private void UpdateTurn()
    {
        int touchCount = 0;
        int fingerA = 0, fingerB = 0;
        Vector2 pivot = Vector2.zero, point = Vector2.zero;

        if (Input.touchCount >= 2)
        {
            Touch[] touches = Input.touches;
            touchCount = 2;
            fingerA = touches[0].fingerId;
            fingerB = touches[1].fingerId;
            pivot = touches[0].position;
            point = touches[1].position;
        }
        else if (Input.GetMouseButton(0))
        {
            touchCount = 1;
            pivot = new Vector2(Screen.width, Screen.height) * 0.5f;
            point = Input.mousePosition;
        }

        Vector2 dir = point - pivot;
        if (touchCount == 0 || dir == Vector2.zero)
        {
            turnTouchCount = 0;
            TurnAngle = 0f;
            TurnDelta = 0f;
            return;
        }

        float vectorAngle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;

        if (touchCount == turnTouchCount && fingerA == turnFingerA && fingerB == turnFingerB)
        {
            float delta = vectorAngle - lastTurnVectorAngle;
            if (delta > 180f)
                delta -= 360f;
            else if (delta < -180f)
                delta += 360f;

            TurnDelta = delta;
            TurnAngle += TurnDelta;
        }
        else
        {
            // A new twist starts from here
            turnTouchCount = touchCount;
            turnFingerA = fingerA;
            turnFingerB = fingerB;
            TurnAngle = 0f;
            TurnDelta = 0f;
        }

        lastTurnVectorAngle = vectorAngle;
    }
}
