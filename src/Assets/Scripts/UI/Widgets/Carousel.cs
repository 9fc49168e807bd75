/*
 * A snapping horizontal carousel built on a ScrollRect, with numItems items spread evenly over
 * normalized positions 0 to 1. A drag records the nearest index when it starts. When it ends, the
 * carousel targets the nearest item, or steps one item in the direction of the last swipe if the
 * drag did not reach another item. Update eases the scroll position toward the target each frame
 * and snaps when close. Disable and Enable gate dragging and updates, and report the state to
 * onEnable listeners such as CarouselDots.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[RequireComponent(typeof(ScrollRect))]
public class Carousel : MonoBehaviour, IBeginDragHandler, IEndDragHandler {

	public delegate void OnEnableF(bool enabled);

    /// <summary>
    /// Must match the real item count, because every index and position below is worked out from
    /// it.
    /// </summary>
    public int numItems = 1;
    public int currentIndex {
        get {
            return GetScrollIndex(scrollRect.horizontalNormalizedPosition);
        }
    }

    public float currentIndexF {
        get {
            return GetScrollIndexF(scrollRect.horizontalNormalizedPosition);
        }
    }

    public bool scrolling { get; private set; }

    private ScrollRect scrollRect;
    private GestureTypes lastGestureType;

    private const float kScrollSpeed = 10f;
    /// <summary>
    /// Snap threshold in normalized position. Once the eased position is within this distance, it
    /// jumps to the target and scrolling stops.
    /// </summary>
    private const float kScrollSnapDistance = 0.0004f;
    private float targetScrollPosition;
    private int dragStartIndex;

    public OnEnableF onEnable;
    bool active = true;

    void Awake() {
        // Unity also calls a method named Reset in the editor when the component is added or
        // reset. Here it also caches the ScrollRect, so Awake must run it before any other member
        // is used.
        Reset();
    }

    void OnEnable() {
        Reset();
    }

    public void Disable() {
        active = false;
        scrollRect.enabled = false;
        if(onEnable != null) {
            onEnable(false);
        }
    }

    public void Enable() {
        active = true;
        scrollRect.enabled = true;
        if(onEnable != null) {
            onEnable(true);
        }
    }

    public void Reset() {
        scrollRect = GetComponent<ScrollRect>();

        scrolling = false;
        scrollRect.horizontalNormalizedPosition = 0.0f;
    }

    // Drag
    public void OnBeginDrag(PointerEventData ev) {
        if(!active) {
            return;
        }
        scrolling = false;
        dragStartIndex = currentIndex;
        // The gesture is cleared at drag start, so only a swipe during this drag can change where
        // OnEndDrag goes.
        lastGestureType = GestureTypes.None;
    }

    public void OnEndDrag(PointerEventData ev) {
        if(!active) {
            return;
        }
        float rawPosition = scrollRect.horizontalNormalizedPosition;
        int newIndex = GetScrollIndex(rawPosition);

        // If the drag stayed on the same nearest item, a swipe still moves one step: SwipeRight
        // goes to the previous item and SwipeLeft to the next. ScrollToIndex clamps the result.
        if(newIndex == dragStartIndex) {
            if(lastGestureType == GestureTypes.SwipeRight) {
                newIndex = currentIndex - 1;
            }
            else if(lastGestureType == GestureTypes.SwipeLeft) {
                newIndex = currentIndex + 1;
            }
        }

        ScrollToIndex(newIndex);
    }

    // Scroll
    int GetScrollIndex(float position) {
        return (int)GetScrollIndexF(position);
    }

    float GetScrollIndexF(float position) {
        int maxIndex = numItems - 1;
        // Each item is 1/maxIndex apart. With 5 items the step is 0.25, so position 0.6 gives 2.4,
        // which rounds to index 2. With one item, 1/0 is infinity, so a finite position gives 0.
        return Mathf.Clamp(Mathf.Round(position / (1f / maxIndex)), 0, maxIndex);
    }

    public void ScrollToIndex(int index) {
        int maxIndex = numItems - 1;
        if(maxIndex <= 0) {
            ScrollTo(0f);
            return;
        }
        // For example, index 7 with 5 items clamps to 4, giving 4/4 = 1.0, the far right end.
        ScrollTo((float)Mathf.Clamp(index, 0, maxIndex) / maxIndex);
    }

    public void ScrollTo(float position) {
        scrolling = true;
        targetScrollPosition = position;
    }

    // Update
    void Update() {
        if(!active) {
            return;
        }

        // Update input.
        var gesture = TouchGestures.instance.UpdateGestures();
        if(gesture != GestureTypes.None) {
            lastGestureType = gesture;
        }

        // Scroll.
        if(scrolling) {
            float position = scrollRect.horizontalNormalizedPosition;
            // Each frame covers deltaTime * 10 of the remaining gap, about a sixth at 60 fps.
            // Going from 0 toward 0.25, the first frame reaches about 0.042.
            position = Mathf.Lerp(position, targetScrollPosition, Time.deltaTime * kScrollSpeed);

            if(Mathf.Abs(position - targetScrollPosition) < kScrollSnapDistance) {
                position = targetScrollPosition;
                scrolling = false;
            }

            scrollRect.horizontalNormalizedPosition = position;
        }
    }
}
