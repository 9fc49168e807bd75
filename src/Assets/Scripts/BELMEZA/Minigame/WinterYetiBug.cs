/*
 * Handles one bug that the player drags and flicks off. Init parents the bug and gives it a random
 * rotation, and dragging buffers its per-update movement deltas. A release farther than
 * dragFlickDist from the drag start flicks the bug: the minigame is told, and the buffered deltas
 * are averaged into a per-frame velocity. Update then moves and spins the flicked bug for
 * flickedTravelTime seconds before shrinking it until it is deactivated.
 */
using UnityEngine;

namespace BELMEZA.Minigame {
    public class WinterYetiBug : MinigameEventListener {

        private enum States { Idle, Dragging, Flicked, Disappearing}

        [Header("Hierarchy")]
        [SerializeField] private Collider2D dragCollider;
        [Header("Startup")]
        [SerializeField] private float rotateAngleMin, rotateAngleMax = 360f;
        [SerializeField] private string flickSound;
        [Header("Tuning")]
        [SerializeField] private float dragFlickDist = 0.25f;
        [Header("Post-flicking")]
        [SerializeField] private float flickedTravelTime = 0.5f;
        /// <summary>
        /// Per-frame scale multiplier, so shrinking depends on frame rate. From scale 1, a value of
        /// 0.9 falls below 0.01 after 44 frames.
        /// </summary>
        [SerializeField] private float disappearShrinkSpeed = 0.9f;

        private MinigameWinterYeti parentMinigame;
        private States state;
        private TouchCamera touchCamera;
        private Vector3 flickedVelocity, flickedEulers;
        /// <summary>
        /// Ring buffer of the last 10 drag deltas. flickedVelsBuffered counts every write, and the
        /// modulo turns it into a slot index.
        /// </summary>
        private Vector3[] bufferedVelocities = new Vector3[10];
        private int flickedVelsBuffered;

        //runtime consts
        private Vector3 dragStartPos;
        private float flickedTime, dragFlickDistSqr;

        /// <summary>
        /// Because the enum is ordered, this is true for both Flicked and Disappearing.
        /// </summary>
        public bool Flicked { get { return state >= States.Flicked; } }

        public void Init(MinigameWinterYeti _parentMinigame, Transform _parentTransform, float localPosX, float localPosY) {
            parentMinigame = _parentMinigame;
            transform.SetParent(_parentTransform, false);
            // Squared once so that OnDragEnd can compare sqrMagnitude without a square root.
            dragFlickDistSqr = dragFlickDist * dragFlickDist;

            transform.localPosition = new Vector3(localPosX, localPosY);
            transform.localEulerAngles = new Vector3(0f, 0f, Random.Range(rotateAngleMin, rotateAngleMax));
            state = States.Idle;
        }

        #region Draggable

        public void OnDragBegin(Vector3 _pos, TouchCamera _camera) {
            if(touchCamera == null) {
                touchCamera = _camera;
            }
            // Clearing the buffer on each drag keeps earlier deltas out of this flick.
            flickedVelsBuffered = 0;
            for(int i = 0; i < bufferedVelocities.Length; i++) {
                bufferedVelocities[i] = Vector3.zero;
            }
            dragStartPos = transform.position;
            state = States.Dragging;
        }

        public void OnDragUpdate(Vector3 _pos) {
            Vector3 newPos = new Vector3(_pos.x, _pos.y, transform.position.z);
            // The delta is stored before moving, so each entry is one update's movement. The 12th
            // update writes slot 1.
            bufferedVelocities[flickedVelsBuffered++ % bufferedVelocities.Length] = newPos - transform.position;
            transform.position = newPos;
        }

        public void OnDragEnd(Vector3 _pos) {
            // Distance is measured from where the bug stood when dragging began. A shorter release
            // leaves the bug where it was dropped, still in Dragging state.
            if((_pos - dragStartPos).sqrMagnitude > dragFlickDistSqr) {
                // Disabling the collider keeps a flicked bug from being dragged again.
                dragCollider.enabled = false;
                state = States.Flicked;
                AudioController.Play(flickSound);
                flickedTime = Time.time;
                parentMinigame.BugPulled(this);

                // All 10 slots are summed, but unused slots are zero, so after 4 updates the sum
                // is divided by 4. With no updates the divisor is 1 and the velocity stays zero.
                float count = Mathf.Min(flickedVelsBuffered, bufferedVelocities.Length);
                flickedVelocity = Vector3.zero;
                for(int i = 0; i < bufferedVelocities.Length; i++) {
                    flickedVelocity += bufferedVelocities[i];
                }
                flickedVelocity /= Mathf.Max(count, 1f);

                // 'boost' the flick, this gives the player more control over the bugs,
                // essentially 'overamplifies' their flick gesture
                while(flickedVelocity.sqrMagnitude < 0.1f && flickedVelocity != Vector3.zero) {
                    // Doubling repeats until the squared length reaches 0.1, so a length of 0.1
                    // doubles twice to 0.4. A zero velocity is skipped, which lets the loop end.
                    flickedVelocity *= 2f;
                }

                flickedEulers = parentMinigame.GetFlickedBugRotation();
            }
        }

        #endregion Draggable

        private void Update() {
            switch(state) {
                case States.Flicked:
                    // Velocity is a per-frame step built from per-update drag deltas, while the
                    // spin is scaled by Time.deltaTime.
                    transform.position += flickedVelocity;
                    transform.localEulerAngles += flickedEulers * Time.deltaTime;
                    // Travel lasts flickedTravelTime seconds from the flick, and then shrinking
                    // starts.
                    if(Time.time > flickedTime + flickedTravelTime) {
                        state = States.Disappearing;
                    }
                    break;
                case States.Disappearing:
                    transform.localScale *= disappearShrinkSpeed;
                    if(transform.localScale.x < 0.01f) {
                        gameObject.SetActive(false);
                    }
                    break;
                default: break;
            }
        }
    }
}
