/*
 * Tracks a wax strip pulled by a vertical drag. Distance from the drag start scrubs the Progress
 * animation, and reaching swipeRemoveDist completes the strip and plays Success. An incomplete
 * release plays Reset and clears progress. Once complete, dragging is refused and any active drag
 * is told to end.
 */
using System;
using UnityEngine;

namespace BELMEZA.Minigame {
    public class YetiWaxStrip : MinigameEventListener, IDWDraggable, IDWDragConditionCanDrag, IDWDragConditionEnd, ICompletable {

        [SerializeField] private Animator waxStripAnimator;
        [SerializeField] private float swipeRemoveDist;
        [SerializeField] private string completeSound;

        private bool complete;
        private float currentSwipeDist;
        private Vector3 dragStartPos;

        public float WaxedRatio { get { return currentSwipeDist / swipeRemoveDist; } }

        #region Draggable

        public void OnDragBegin(Vector3 _pos, TouchCamera _camera) {
            dragStartPos = _pos;
        }

        public void OnDragUpdate(Vector3 _pos) {
            // Vertical distance counts in either direction and is clamped so that the ratio stays
            // within 0 to 1. With swipeRemoveDist 2, a 1.5 pull gives 0.75.
            currentSwipeDist = Mathf.Abs(_pos.y - dragStartPos.y);
            currentSwipeDist = Mathf.Clamp(currentSwipeDist, 0f, swipeRemoveDist);

            waxStripAnimator.Play("Progress", 0, WaxedRatio);
            if(WaxedRatio >= 1f) {
                waxStripAnimator.Play("Success");
                complete = true;
            }
        }

        public void OnDragEnd(Vector3 _pos) {
            if(!complete) {
                // Reset starts from the current ratio, so it must play before progress is cleared.
                waxStripAnimator.Play("Reset", 0, WaxedRatio);
                currentSwipeDist = 0f;
                dragStartPos = Vector3.zero;
            } else {
                // The completion sound plays on release, not when the strip completes mid-drag.
                AudioController.Play(completeSound);
            }
        }

        public bool IsSlippy() {
            return false;
        }

        public bool AutoMove() {
            return false;
        }

        #endregion Draggable

        #region ICompletable

        public bool IsComplete() {
            return complete;
        }

        #endregion ICompletable

        #region IDWDragCondition

        public bool CanDrag() {
            return !complete;
        }

        public bool ShouldDragEnd() {
            return complete;
        }

        #endregion
    }
}
