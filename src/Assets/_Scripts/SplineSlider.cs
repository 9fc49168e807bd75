/*
 * A draggable knob that places itself along its owner's spline. Setting SplineCompletion moves it
 * to that point and notifies the owner, so splinePather must be assigned before any set. Drags
 * project the touch onto the spline and apply the result only if it moves forward, unless going
 * backwards is allowed.
 */
using UnityEngine;

namespace BELMEZA.Minigame
{
    [RequireComponent(typeof(CircleCollider2D))]
    public class SplineSlider : MonoBehaviour, IDWDraggable
    {
        internal bool canGoBackwards;
        internal SplinePather splinePather;
        internal bool releaseReturnsToStart = true;
        
        private CircleCollider2D dragCollider;
        private float completion;

        // Drag variables
        public CircleCollider2D DragCollider { get { return dragCollider; } }

        public float SplineCompletion
        {
            get { return completion; }
            set
            {
                completion = value;

                Vector3 pos = Vector3.zero;
                splinePather.Spline.GetPositionOnSpline(completion, ref pos);
                transform.position = pos;

                // Notify the sliderHost
                splinePather.OnValueChanged();
            }
        }

        void Awake()
        {
            // splinePather is only assigned here if the owner's Awake has already run; otherwise
            // this initial reset is skipped.
            if (splinePather) SplineCompletion = 0.0f;
            dragCollider = GetComponent<CircleCollider2D>();
        }

        public void OnDragBegin(Vector3 _pos, TouchCamera _camera)
        {
            splinePather.OnDragBegin();
        }
        public void OnDragUpdate(Vector3 _pos)
        {
            Vector3 closestPos = Vector3.zero;
            // The value found for the touch point is used directly as the new completion.
            float dist = splinePather.Spline.FindDistAtPoint(_pos, 50, out closestPos);

            // Set completion if we're allowed to go back
            if (canGoBackwards || dist > SplineCompletion)
            {
                // The increment sound plays on every accepted update, not once per fixed step.
                splinePather.OnDragIncrement();
                SplineCompletion = dist;
            }
        }
        public void OnDragEnd(Vector3 _pos)
        {
            // For example, releasing at 0.7 snaps the knob back to 0, while releasing at 1.0
            // leaves it at the end.
            if(releaseReturnsToStart && SplineCompletion < 1.0f)
            {
                SplineCompletion = 0.0f;
            }
            
            splinePather.OnDragEnd();
        }
        public bool AutoMove()
        {
            return false;
        }
        public bool IsSlippy()
        {
            return false;
        }
    }
}
