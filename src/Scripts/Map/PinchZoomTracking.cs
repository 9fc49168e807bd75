using UnityEngine;


/// <summary>
/// Allows the camera to track an object on the screen.
/// </summary>
[RequireComponent(typeof(PinchZoom))]
public class PinchZoomTracking : MonoBehaviour
{
    public enum TrackingType
    {
        PanOnly,
        ZoomOnly,
        Both
    }


    [SerializeField]
    private float zoomWhenTracking;
    [SerializeField]
    private float zoomSmoothTime = 2f;

    //how fast the camera fallows up/down, left/right in screen space
    [SerializeField]
    private Vector2 cameraFollowSpeed = new Vector2(20, 10);

    public TrackingType TrackType;

    private Transform myTrans;
    private PinchZoom pinchZoom;

    private Transform tracking;
    private float trackStartTime;

    /// <summary>
    /// Uses the implicit bool of a Unity object, so a destroyed target also reads as not tracking.
    /// </summary>
    public bool IsTracking { get { return tracking; } }

    void Awake() {
        pinchZoom = GetComponent<PinchZoom>();
        myTrans = transform;
    }

    /// <summary>
    /// If an object is being tracked adjust the screen position to keep it in view.
    /// </summary>
    void Update() {
        if (tracking) {
            // Zoom in little by little until it's min zoom
            if (TrackType == TrackingType.ZoomOnly || TrackType == TrackingType.Both) {
                // The lerp factor grows with time since tracking began and reaches minZoom once
                // zoomSmoothTime has elapsed. fixedTime matches trackStartTime.
                pinchZoom.childCamera.fieldOfView = Mathf.Lerp(pinchZoom.childCamera.fieldOfView, pinchZoom.minZoom, (Time.fixedTime - trackStartTime) / zoomSmoothTime);
            }
            // Determine the position relative to the camera view and then adjust the camera towards it
            if (TrackType == TrackingType.PanOnly || TrackType == TrackingType.Both) {
                Vector3 viewPos = pinchZoom.childCamera.WorldToViewportPoint(tracking.position);
                // After this subtraction the pan speed scales with the target's viewport offset
                // from Helpers.vec3Half. A target at that point causes no movement.
                viewPos -= Helpers.vec3Half;

                transform.position += myTrans.right * viewPos.x * cameraFollowSpeed.x * Time.deltaTime
                    + myTrans.up * viewPos.y * cameraFollowSpeed.y * Time.deltaTime;
            }
        }
    }

    /// <summary>
    /// Set an object for the camera to track.
    /// </summary>
    /// <param name="_track"></param>
    public void TrackObject(Transform _track, TrackingType _trackingType = TrackingType.Both) {
        tracking = _track;
        trackStartTime = Time.fixedTime;
        TrackType = _trackingType;
    }

    public void StopTracking() {
        tracking = null;
    }
}
