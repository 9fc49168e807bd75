using System;
using UnityEngine;

/// <summary>
/// Zooms content (a card) to a target position and scale over a darkening backdrop, and back.
/// UI positions are those of a screen-space overlay canvas, where world units are screen pixels.
/// </summary>
public class ZoomUI : MonoBehaviour {

    private const float kZoomDuration = 0.25f;
    private const int kDarkenatorSortingOrder = 300;  // under the zoomed item, over the others

    public Action<bool> onZoomBegin;
    public Action<bool> onZoomEnd;

    public Vector3 targetPosition;
    public Vector3 targetScale;
    public Vector3 prevZoomPos { get; private set; }
    public Vector3 prevZoomScale { get; private set; }
    public bool zoomingIn { get; private set; }
    public DarkenatorItemUI darkenator { get; private set; }

    private Transform content;
    private bool zooming;
    private float zoomTime;
    private Vector3 startPos;
    private Vector3 startScale;

    public void Init(Transform content) {
        this.content = content;
    }

    public Vector3 ScreenPositionToUI(Vector2 screenPos, Canvas canvas) {
        return new Vector3(screenPos.x, screenPos.y, content.position.z);
    }

    /// <summary>
    /// Scale of the content at which the rect fills the screen (keeping its aspect).
    /// </summary>
    public Vector3 GetFullScreenScaleUI(RectTransform rectTransform, Canvas canvas) {
        float width = rectTransform.rect.width * rectTransform.lossyScale.x;
        float height = rectTransform.rect.height * rectTransform.lossyScale.y;
        float factor = Mathf.Min(Screen.width / width, Screen.height / height);
        return content.localScale * factor;
    }

    public void ZoomIn(bool darken) {
        prevZoomPos = content.position;
        prevZoomScale = content.localScale;
        zoomingIn = true;

        if (darken && darkenator == null) {
            darkenator = DarkenatorUI.Instance.Push(kDarkenatorSortingOrder);
        }

        Begin();
    }

    public void ZoomOut() {
        zoomingIn = false;
        Begin();
    }

    /// <summary>
    /// Finishes a zoom in progress at once.
    /// </summary>
    public void EndActiveZoom() {
        if (!zooming) {
            return;
        }
        Step(kZoomDuration);
    }

    private void Begin() {
        startPos = content.position;
        startScale = content.localScale;
        zoomTime = 0f;
        zooming = true;

        if (onZoomBegin != null) {
            onZoomBegin(zoomingIn);
        }
    }

    void Update() {
        if (zooming) {
            Step(Time.unscaledDeltaTime);
        }
    }

    private void Step(float dt) {
        zoomTime = Mathf.Min(zoomTime + dt, kZoomDuration);
        float t = zoomTime / kZoomDuration;
        content.position = Vector3.Lerp(startPos, targetPosition, t);
        content.localScale = Vector3.Lerp(startScale, targetScale, t);

        if (t < 1f) {
            return;
        }

        zooming = false;
        if (!zoomingIn && darkenator != null) {
            DarkenatorUI.Instance.Destroy(darkenator);
            darkenator = null;
        }

        if (onZoomEnd != null) {
            onZoomEnd(zoomingIn);
        }
    }
}
