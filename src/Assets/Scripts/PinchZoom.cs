using UnityEngine;

/// <summary>
/// Handles zooming and panning, used by the realm map for navigation
/// </summary>
public class PinchZoom : MonoBehaviour
{
    [System.Serializable]
    public class CameraLimits
    {
        public float left;
        public float right;
        public float top;
        public float bottom;

        public CameraLimits(float _left, float _right, float _top, float _bottom) {
            left = _left;
            right = _right;
            top = _top;
            bottom = _bottom;
        }
    }


    public static PinchZoom Instance; // This class is used as a singelton so that other scripts can block input while it's running

    #region Inspector Variables
    public Camera childCamera;

    [SerializeField, Range(0f, 500f)]
    private float boundsCheckDist;

    [SerializeField]
    private float initialZoom;

    [SerializeField]
    private Vector2 panSpeed = new Vector2(1f, 2f);
    [SerializeField]
    private float panDecelRate = 0.85f;

    [SerializeField]
    public float minZoom = 12f;
    [SerializeField]
    public float maxZoom = 30f;
    [SerializeField]
    private float zoomDecelRate = 0.85f;

    [SerializeField]
    private float snapTime = 1;
    #endregion


    /// <summary>
    /// Keeps track of which step we're at in momentum zooming
    /// </summary>
    private enum TouchStates
    {
        None,
        Down,
        RecentlyUp,
    };

    /// <summary>
    /// The position of each of the two independently tracked touch ids last tick
    /// </summary>
    private Vector2?[] oldTouchPositions = new Vector2?[2];

    /// <summary>
    /// The line drawn between the position of each of the two independently tracked touch ids last tick
    /// </summary>
    private Vector2 oldTouchVector;

    /// <summary>
    /// Length of the old touch vector
    /// </summary>
    private float oldTouchDistance;

    /// <summary>
    /// Midpoint between the position of each of the two independently tracked touch ids last tick
    /// </summary>
    private Vector2 oldTouchMidPos;

    public float panLimitLeft = float.MinValue;
    public float panLimitRight = float.MaxValue;
    public float panLimitUp = float.MinValue;
    public float panLimitDown = float.MaxValue;

    private Transform myTrans;

    private TouchStates touchStateOneFinger;
    private TouchStates touchStateTwoFingers;
    /// <summary>
    /// Holds the last 10 pan deltas as a ring buffer, used to average release momentum.
    /// </summary>
    private Vector3[] panVels = new Vector3[10]; // Persistent array so that operations don't generate new garbage in the middle of calculations
    private int panVelsSaved = 0;
    private Vector3 avePanVel;
    private float[] zoomVels = new float[10]; // Persistent array so that ops don't generate new garbage in the middle of calculations
    private int zoomVelsSaved = 0;
    private float aveZoomVel;

    private int inputBlockers = 0;

    #region Snapping
    private Vector3 boundsMin = Vector3.zero; // Min max values of the pan checks so we don't make vectors over and over again
    private Vector3 boundsMax = Vector3.zero;

    private Vector3[] frustrumCorners = new Vector3[4]; // Persistent references to the frustrum corners so we don't make new garbage
    private Vector3[] initialFrustrum = new Vector3[4]; // And the initial frustrum so we can scale bounds checks reliably

    private Vector3? snapToDestination;
    private float snapToZoom;
    private float zoomBeforeSnapping;
    private Vector3 posBeforeSnapping;
    private float snapTracker;
    #endregion

    private Vector3 defaultPos;
    private Vector3 zoomRot;

    public Camera PinchCamera { get { return childCamera; } }

    public int InputBlockers { get { return inputBlockers; } }
    public bool MovementLocked { get { return inputBlockers > 0; } }

    /// <summary>
    /// A counter rather than a flag. Each BlockInput needs a matching UnblockInput. Unblocking
    /// never drops below zero.
    /// </summary>
    public void BlockInput() {
        inputBlockers++;
    }

    public void UnblockInput() {
        if (inputBlockers > 0) {
            inputBlockers--;
        }
    }

    /// <summary>
    /// Used to check whether snapping is still snapping
    /// </summary>
    /// <returns></returns>
    public bool IsSnapping() {
        // A snapToZoom of 0 means "no zoom snap", so a zoom target of exactly 0 cannot be
        // requested.
        return snapToDestination != null || snapToZoom != 0f;
    }

    public bool IsPanning {
        get { return touchStateOneFinger != TouchStates.None; }
    }

    public bool IsZooming {
        get { return touchStateTwoFingers != TouchStates.None; }
    }

    #region Startup
    /// <summary>
    /// Register the singleton and store the default position and zoom
    /// </summary>
    void Awake() {
        if (Instance != null) {
            // A second instance throws, and the first keeps the Instance reference.
            throw new UnityException();
        }
        Instance = this;

        myTrans = transform;

        defaultPos = myTrans.position;

        childCamera.fieldOfView = initialZoom;
    }

    /// <summary>
    /// Set the camera limits for pan and zoom
    /// </summary>
    void Start() {
        // Track the bounds min max of the camera (with offsets), only calculate when the camera's orientation changes
        childCamera.CalculateFrustumCorners(new Rect(0f, 0f, 1f, 1f), boundsCheckDist, Camera.MonoOrStereoscopicEye.Mono, initialFrustrum);

        SetCameraLimits(new CameraLimits(panLimitLeft, panLimitRight, panLimitUp, panLimitDown), true);
        Reset();
    }

    /// <summary>
    /// Reset pan and zoom momentum
    /// </summary>
    public void Reset() {
        ResetPanMomentum();
        ResetZoomMomentum();
    }

    /// <summary>
    /// Let this camera listen to input
    /// </summary>
    /// <param name="_enable"></param>
    public void SetEnabled(bool _enable) {
        enabled = _enable;
    }
    #endregion


    /// <summary>
    /// Restore pan back to default at launch
    /// </summary>
    public void SetDefault() {
        if (myTrans == null) {
            return;
        }
        myTrans.position = defaultPos;
        childCamera.fieldOfView = maxZoom;
    }

    /// <summary>
    /// Basic update loop
    /// </summary>
    void Update() {
        // While snapping, touch input is ignored entirely. The bounds clamp below still runs every
        // frame.
        if (IsSnapping()) {
            UpdateSnapping();
        }
        else {
            int touchCount = Input.touchCount;
            UpdateTouchZooming(touchCount);
            UpdateOneFingerPanning(touchCount);
        }

        Vector3 clampedPos = transform.position;
        LimitBounds(ref clampedPos);
        transform.position = clampedPos;
    }

    /// <summary>
    /// Snap position and zoom to a location
    /// </summary>
    /// <param name="_pos"></param>
    /// <param name="_zoom"></param>
    public void StartSnappingTo(Vector3? _pos, float _zoom = 0f) {
        snapToDestination = _pos;
        snapToZoom = _zoom;
        // Every snap overwrites these start values, so RestorePreSnapZoom returns to the zoom
        // before the most recent snap.
        zoomBeforeSnapping = childCamera.fieldOfView;
        posBeforeSnapping = myTrans.position;
        snapTracker = snapTime;
    }

    /// <summary>
    /// Restore the zoom before snapping preserving focus (be sure to have stored this value when capturing previous focus or it sucks)
    /// </summary>
    public void RestorePreSnapZoom(Vector3? _snapToPos = null) {
        StartSnappingTo(_snapToPos, zoomBeforeSnapping);
    }

    /// <summary>
    /// Update tracking for snapping
    /// </summary>
    private void UpdateSnapping() {
        // snapTracker counts down from snapTime. Example: snapTime 1 with 0.25 remaining gives a
        // lerp factor of 0.75.
        snapTracker -= Time.deltaTime;
        // The final frame sets exact targets and clears them, which ends IsSnapping().
        if (snapTracker <= 0f) {
            if (snapToDestination != null) {
                Vector3 snapToDest = snapToDestination.Value;
                // Height is forced to 0 in both the final step and the lerped steps.
                snapToDest.y = 0;
                myTrans.position = snapToDest;
                snapToDestination = null;
            }
            if (snapToZoom != 0f) {
                childCamera.fieldOfView = snapToZoom;
                snapToZoom = 0f;
            }
            return;
        }
        float normalizedSnapDelta = (snapTime - snapTracker) / snapTime;

        if (snapToDestination != null) {
            Vector3 snapToDest = snapToDestination.Value;
            snapToDest.y = 0;
            myTrans.position = Vector3.Lerp(posBeforeSnapping, snapToDest, normalizedSnapDelta);
        }
        if (snapToZoom != 0f) {
            childCamera.fieldOfView = Mathf.Lerp(zoomBeforeSnapping, snapToZoom, normalizedSnapDelta);
        }
    }

    /// <summary>
    /// Check whether we're beyond the boundaries and adjust it so it's not
    /// </summary>
    /// <param name="_position"></param>
    bool LimitBounds(ref Vector3 _position) {
        Vector3 initialPos = _position;

        if (childCamera.orthographic) {
            // Hard coding this orthographic part didn't seem to cost enough to worry about. Worth finding a better way?
            float ratio = (float)Screen.width / Screen.height;
            float halfSize = childCamera.orthographicSize;
            // Corners are built in camera space in the order bottom-left, top-left, top-right,
            // bottom-right, matching the indices the checks below use.
            frustrumCorners[0] = new Vector3(-halfSize * ratio, -halfSize, boundsCheckDist);
            frustrumCorners[1] = new Vector3(-halfSize * ratio, halfSize, boundsCheckDist);
            frustrumCorners[2] = new Vector3(halfSize * ratio, halfSize, boundsCheckDist);
            frustrumCorners[3] = new Vector3(halfSize * ratio, -halfSize, boundsCheckDist);
        }
        else {
            childCamera.CalculateFrustumCorners(new Rect(0f, 0f, 1f, 1f), boundsCheckDist, Camera.MonoOrStereoscopicEye.Mono, frustrumCorners);
        }


        // Corners are converted to world space so they compare directly with boundsMin and
        // boundsMax.
        for (int i = 0; i < 4; ++i) {
            CameraToWorld(ref frustrumCorners[i]);
        }

        Vector3 posDelta = Vector3.zero;
        // Only one side per axis is corrected. If the view is wider than the bounds, the left or
        // bottom edge wins.
        if (frustrumCorners[0].x < boundsMin.x) { // Bottom Left
            posDelta.x = boundsMin.x - frustrumCorners[0].x;
        }
        else if (frustrumCorners[2].x > boundsMax.x) { // Top Right
            posDelta.x = boundsMax.x - frustrumCorners[2].x;
        }

        if (frustrumCorners[0].y < boundsMin.y) { // Bottom Left
            posDelta.y = boundsMin.y - frustrumCorners[0].y;
        }
        else if (frustrumCorners[2].y > boundsMax.y) { // Top Right
            posDelta.y = boundsMax.y - frustrumCorners[2].y;
        }


        _position += myTrans.right * posDelta.x;
        _position += myTrans.up * posDelta.y;

        return initialPos != _position;
    }

    public void SetCameraLimits(CameraLimits _limits, bool overrideOnly = true) {
        // Bounds are the initial view corners widened by the limits. Left and bottom push the
        // minimum outward, right and top push the maximum outward. Example: corner x -10 with left
        // 5 gives -15 in camera space.
        boundsMin = initialFrustrum[0]
            + new Vector3(-_limits.left, -_limits.bottom);
        boundsMax = initialFrustrum[2]
            + new Vector3(_limits.right, _limits.top);

        // Converted with the camera's current transform, so the result depends on where the camera
        // is when this is called.
        CameraToWorld(ref boundsMin);
        CameraToWorld(ref boundsMax);
    }

    private void CameraToWorld(ref Vector3 _cameraPos) {
        // Applies rotation and then translation only. Camera scale is ignored.
        _cameraPos = childCamera.transform.rotation * _cameraPos;
        _cameraPos = childCamera.transform.position + _cameraPos;
    }

    /// <summary>
    /// Basic one finger pan if one finger was detected
    /// </summary>
    private void UpdateOneFingerPanning(int _touchCount) {
        switch (touchStateOneFinger) {
            case TouchStates.None:
                // Exactly one touch is required, so a mouse click with no touches never starts a
                // pan.
                if (inputBlockers == 0 && Input.GetMouseButtonDown(0) && iPhoneXCompliance.IsPosInSafeZone(Input.mousePosition) && _touchCount == 1) { // Only trigger panning if started on a safe part of the screen
                    ResetPanMomentum();
                    touchStateOneFinger = TouchStates.Down;
                }
                break;

            case TouchStates.Down:
                if (!Input.GetMouseButton(0) || inputBlockers > 0) {
                    if (touchStateOneFinger == TouchStates.Down) { // In case we somehow dip out of Input.GetMouseButton(0) without having blockers
                        StartPanMomentum();
                    }
                    break; // Wait for momentum in RecentlyUp
                }
                if (_touchCount == 1) {
                    Vector2 currPos = Input.mousePosition;
                    // On the first moving frame the old position equals the current one, so the
                    // delta is zero and there is no jump.
                    if (oldTouchPositions[0] == null) {
                        oldTouchPositions[0] = currPos;
                    }

                    // Old minus current moves the camera opposite to the drag, so the map follows
                    // the finger.
                    Vector2 delta = oldTouchPositions[0].Value - currPos;
                    Pan(delta);

                    oldTouchPositions[0] = currPos;
                }
                break;

            case TouchStates.RecentlyUp:
                if (Input.GetMouseButtonDown(0)) {
                    ResetPanMomentum();
                    touchStateOneFinger = TouchStates.Down;
                }
                else { // Pan touch momentum
                    UpdatePanMomentum();
                }
                break;

            default:
                throw new UnityException("Unhandled One Finger state " + touchStateOneFinger);
        }
    }

    /// <summary>
    /// Pans the view by adjusting the view port settings. Actual panning value is scaled by zoom value to keep touch motion in sync with image location.
    /// </summary>
    /// <param name="_inputDelta">Input touch movement this update</param>
    private void Pan(Vector2 _inputDelta) {
        // Scales pixels to world units by field of view. Example: fov 30 with pixelHeight 1200
        // gives 0.05 per pixel before panSpeed.
        _inputDelta *= childCamera.fieldOfView / childCamera.pixelHeight * 2f;
        _inputDelta = new Vector2(_inputDelta.x * panSpeed.x, _inputDelta.y * panSpeed.y);

        // Move
        Vector3 moveDelta = new Vector3(_inputDelta.x, _inputDelta.y, 0);
        Vector3 oldPos = myTrans.position;
        myTrans.position += myTrans.right * moveDelta.x;
        myTrans.position += myTrans.up * moveDelta.y;

        // Limit
        Vector3 clampedPos = myTrans.position;
        LimitBounds(ref clampedPos);
        myTrans.position = clampedPos;

        // Records the movement after clamping, so momentum does not keep pushing into a bound.
        UpdatePanHistory(myTrans.position - oldPos);
    }

    /// <summary>
    /// Zooms camera on zero-centeredmap, with min and max value based on the max values allowed on scrollview. Also pans to keep zoom-centeredon finger midpoint.
    /// Touch phases can be seen here: http://unity3d.com/learn/tutorials/topics/mobile-touch/pinch-zoom
    /// </summary>
    private void UpdateTouchZooming(int _touchCount) {
        if (_touchCount == 2 && inputBlockers == 0) {
            Vector2[] touchPositions = new Vector2[] {
                                Input.GetTouch(0).position,
                                Input.GetTouch(1).position
                            };
            // The first two-finger frame only records a baseline. Pan and zoom begin on the next
            // frame.
            if (touchStateTwoFingers != TouchStates.Down) { // Starting touch zooming
                // Clearing pan history keeps earlier one-finger motion out of later pan momentum.
                ResetPanHistory();
                ResetZoomMomentum();
                touchStateTwoFingers = TouchStates.Down;
                oldTouchPositions[0] = touchPositions[0];
                oldTouchPositions[1] = touchPositions[1];
                oldTouchVector = (oldTouchPositions[0] - oldTouchPositions[1]).Value;
                oldTouchDistance = oldTouchVector.magnitude;
                oldTouchMidPos = (oldTouchPositions[0] + oldTouchPositions[1]).Value * 0.5f;
            }
            else { // Continuing zoom
                Vector2 touchVector = touchPositions[0] - touchPositions[1];
                float touchDistance = touchVector.magnitude;
                // These are null after a momentum reset. That frame is skipped rather than
                // building a delta from nothing.
                if (oldTouchPositions[0] == null || oldTouchPositions[1] == null) {
                    return;
                }
                Vector2 midPos = (touchPositions[0] + touchPositions[1]) * 0.5f;
                Vector2 screenDelta = oldTouchMidPos - midPos;
                Pan(screenDelta);
                oldTouchMidPos = midPos;

                // Zoom
                float screenScale = oldTouchDistance / touchDistance;
                float oldZoom = childCamera.fieldOfView;
                childCamera.fieldOfView = Mathf.Clamp(oldZoom * screenScale, minZoom, maxZoom);
                UpdateZoomHistory(childCamera.fieldOfView - oldZoom);

                oldTouchPositions[0] = touchPositions[0];
                oldTouchPositions[1] = touchPositions[1];
                oldTouchVector = touchVector;
                oldTouchDistance = touchDistance;
            }
        }
        else if (touchStateTwoFingers == TouchStates.Down) {
            // Fingers lifted or input blocked, so release momentum starts from the zoom history.
            StartZoomMomentum();
        }
        else if (touchStateTwoFingers == TouchStates.RecentlyUp) {
            UpdateZoomMomentum();
        }
    }

    /// <summary>
    /// Record a pan velocity in the circular history buffer
    /// </summary>
    /// <param name="_velocity"></param>
    private void UpdatePanHistory(Vector3 _velocity) {
        // The counter stays in [0, 2 * Length), so Min(Length, panVelsSaved) shows when the buffer
        // is full and the modulo stays valid. Example: the 20th write brings it back to 10.
        panVels[panVelsSaved % panVels.Length] = _velocity;
        ++panVelsSaved;
        if (panVelsSaved == panVels.Length * 2) {
            panVelsSaved -= panVels.Length;
        }
    }

    /// <summary>
    /// Start pan momentum from an override velocity or the average of the pan history
    /// </summary>
    public void StartPanMomentum(Vector3? _velOverride = null) {
        if (_velOverride != null) {
            avePanVel = myTrans.TransformVector(_velOverride.Value);
        }
        else {
            avePanVel = Vector3.zero;
            int panValsToUse = Mathf.Min(panVels.Length, panVelsSaved);
            for (int i = 0; i < panValsToUse; ++i) {
                avePanVel += panVels[i];
            }

            if (panValsToUse != 0) {
                avePanVel /= panValsToUse;
            }
        }
        touchStateOneFinger = TouchStates.RecentlyUp;
    }

    /// <summary>
    /// Decelerate the pan momentum and move the camera by it
    /// </summary>
    public void UpdatePanMomentum() {
        // At rate 0.85, a speed of 1 falls below the 0.1 cutoff after 15 frames.
        avePanVel *= panDecelRate;

        // Actually modify the location of the map
        Vector3 clampedPos = myTrans.position + avePanVel;
        LimitBounds(ref clampedPos);
        myTrans.position = clampedPos;

        // Below 0.1 world units per frame the glide stops and the pan state returns to None.
        if (avePanVel.sqrMagnitude < (0.1f * 0.1f)) {
            ResetPanMomentum();
            touchStateOneFinger = TouchStates.None;
        }
    }

    /// <summary>
    /// Zero out the pan history
    /// </summary>
    public void ResetPanMomentum() {
        oldTouchPositions[0] = null;
        oldTouchPositions[1] = null;
        ResetPanHistory();
        touchStateOneFinger = TouchStates.None;
    }

    private void ResetPanHistory() {
        panVelsSaved = 0;
        avePanVel = Vector3.zero;
        for (int i = 0; i < panVels.Length; i++) {
            panVels[i] = Vector3.zero;
        }
    }

    /// <summary>
    /// Record a zoom velocity in the circular history buffer
    /// </summary>
    /// <param name="_zoomVel"></param>
    private void UpdateZoomHistory(float _zoomVel) {
        // This counter wraps to 0 at Length. StartZoomMomentum therefore averages only the first
        // zoomVelsSaved slots.
        zoomVels[zoomVelsSaved] = _zoomVel;
        ++zoomVelsSaved;
        if (zoomVelsSaved == zoomVels.Length) {
            zoomVelsSaved -= zoomVels.Length;
        }
    }

    /// <summary>
    /// Start zoom momentum from the average of the zoom history
    /// </summary>
    private void StartZoomMomentum() {
        aveZoomVel = 0f;
        int zoomValsToUse = Mathf.Min(zoomVels.Length, zoomVelsSaved);
        for (int i = 0; i < zoomValsToUse; ++i) {
            aveZoomVel += zoomVels[i];
        }

        if (zoomValsToUse != 0) {
            aveZoomVel /= zoomValsToUse;
        }
        touchStateTwoFingers = TouchStates.RecentlyUp;
    }

    /// <summary>
    /// Decelerate the zoom momentum and apply it to the camera
    /// </summary>
    private void UpdateZoomMomentum() {
        aveZoomVel *= zoomDecelRate;

        childCamera.fieldOfView = Mathf.Clamp(childCamera.fieldOfView + aveZoomVel, minZoom, maxZoom);

        // Below 0.001 the glide ends and the zoom state returns to None.
        if (Mathf.Abs(aveZoomVel) < 0.001f) {
            ResetZoomMomentum();
            touchStateTwoFingers = TouchStates.None;
        }
    }

    /// <summary>
    /// Zero out the zoom history and momentum
    /// </summary>
    private void ResetZoomMomentum() {
        zoomVelsSaved = 0;
        aveZoomVel = 0f;
        oldTouchPositions[0] = null;
        oldTouchPositions[1] = null;
        for (int i = 0; i < zoomVels.Length; i++) {
            zoomVels[i] = 1f;
        }
        touchStateTwoFingers = TouchStates.None;

        // Clamp zoom at the end of zooming and momentum
        childCamera.fieldOfView = Mathf.Clamp(childCamera.fieldOfView, minZoom, maxZoom);
    }

    #region Focus stuffs
    /// <summary>
    /// Focus on the middle of a particular bounding box with a particular zoom amount
    /// </summary>
    /// <param name="_focalPoint"></param>
    /// <param name="_zoomAmnt"></param>
    public void FocusOnArea(Transform _focalPoint, float _zoomAmnt) {
        StartSnappingTo(_focalPoint.position, _zoomAmnt);
    }

    public void ReenableMovement() {
    }
    #endregion
}
