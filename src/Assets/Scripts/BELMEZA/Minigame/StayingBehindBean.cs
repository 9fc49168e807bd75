/*
 * Moves a character through numbered step animations. After Init it waits a random idle delay and
 * then steps forward on its own. StepBackward reverses the current or last step by playing the
 * animator at negative speed. UpdateStep times each step, restores idle when it ends and notifies
 * onStepComplete and a one-shot per-step callback. States are named Step_N and Idle_N, so the
 * animator needs them for every step index reached.
 */
using UnityEngine;

namespace BELMEZA.Minigame {
    [RequireComponent(typeof(Animator))]
    public class StayingBehindBean : MinigameEventListener {
        /// <summary>
        /// idleDelayTimer counts down while idle. initialIdleDuration sets only the first wait;
        /// idleDuration sets every later one.
        /// </summary>
        private bool idle;
        private float idleDelayTimer, initialIdleDuration, idleDuration;

        /// <summary>
        /// Seconds left in a forward step, taken from the clip length. Backward steps start it at
        /// zero.
        /// </summary>
        private float stepTimer;

        // take in a pointer to a function which is called next time this object completes a single step
        public delegate void OnStepCompleteF(int currentStep, bool forward);
        public delegate void OnStepBeginF(int currentStep, bool forward);
        /// <summary>
        /// One-shot callback run after the next finished step and then cleared. StepBackward uses
        /// it to play the idle pose.
        /// </summary>
        private OnStepCompleteF onPerStepComplete;
        public OnStepCompleteF onStepComplete;
        public OnStepBeginF onStepBegin;

        public bool disableInput;
        public bool disableMovement;

        [SerializeField]
        public GameObject bloodPool;

        public Animator animator { get; private set; }
        public TouchableObject touchableObject { get; private set; }
        public bool initialised { get; private set; }
        public string beanName {
            get { return transform.parent.gameObject.name; }
        }
        public int currentStep { get; private set; }
        public bool stepping { get; private set; }
        public bool steppingBackward { get; private set; }

        /// <summary>
        /// Until Init is called, Update does nothing and the bean stays idle at step 0.
        /// </summary>
        protected override void Awake() {
            animator = GetComponent<Animator>();
            touchableObject = GetComponentInChildren<TouchableObject>();
            if(bloodPool != null) {
                bloodPool.SetActive(false);
            }
            idleDelayTimer = 0f;
            idle = true;
            currentStep = 0;
        }

        public void Init(Vector2 initialIdleDelayRange, Vector2 idleDelayRange) {
            initialised = true;
            // Both durations are drawn once per Init, so every later idle wait has the same
            // length.
            initialIdleDuration = Random.Range(initialIdleDelayRange.x, initialIdleDelayRange.y);
            idleDuration = Random.Range(idleDelayRange.x, idleDelayRange.y);
            idleDelayTimer = initialIdleDuration;
        }

        #region Private

        /// <summary>
        /// Sets whether the animator speed is negative or positive. Use negative for step backward anims
        /// </summary>
        /// <param name="enabled"></param>
        private void ReverseAnimator(bool enabled) {
            // Writes the Speed parameter as -1 or 1. UpdateStep sets it back to 1 whenever a step
            // ends.
            animator.SetFloat("Speed", enabled ? -1f : 1f);
        }

        #endregion Private

        public void StepForward() {
            // A forward step can start only from rest, with input and movement enabled.
            if(disableMovement || disableInput) {
                return;
            }
            if(!idle) {
                return;
            }
            if(stepping) {
                return;
            }
            idle = false;
            currentStep++;

            animator.SetBool("StepForward", true);
            animator.Play("Step_" + currentStep);
            // Update(0) applies the Play at once, so the state info below describes the new
            // Step_N. For example, going from step 1 to 2 plays Step_2 and times the step by that
            // clip's length.
            animator.Update(0f);

            var animInfo = animator.GetCurrentAnimatorStateInfo(0);

            stepping = true;
            stepTimer = animInfo.length;
            ReverseAnimator(false);
            OnBeginStep();
        }

        public void StepBackward() {
            if(disableMovement || disableInput) {
                return;
            }
            // At step 0 there is nothing to undo. A backward step may start during a forward step
            // and reverses it from its current position.
            if(currentStep == 0) {
                return;
            }
            if(steppingBackward) {
                return;
            }

            // start and go reverse on step 5 (i.e. currentStep)
            animator.SetBool("StepBackward", true);
            ReverseAnimator(true);

            // From rest, the clip is jumped to its end (normalized time 1) so the reverse plays it
            // fully back.
            if(idle) {
                animator.Play("Step_" + currentStep, 0, 1f);
                animator.Update(0f);
            }

            idle = false;
            stepping = true;
            steppingBackward = true;
            // With the timer at zero, a backward step ends when the animation falls to normalized
            // time 0.05 or less.
            stepTimer = 0f;
            // Decrementing here means callbacks receive the step landed on, so going back from
            // step 3 reports 2.
            currentStep--;

            onPerStepComplete = delegate (int step, bool forward) {
                // currentStep is read when the callback runs, so after going back from 3 to 2 it
                // plays Idle_3.
                animator.Play("Idle_" + (currentStep + 1));
                animator.Update(0f);
            };
            OnBeginStep();
        }

        private void OnBeginStep() {
            if(onStepBegin != null) {
                // The second argument is true for forward steps.
                onStepBegin(currentStep, !steppingBackward);
            }
        }

        private void Update() {
            if(!initialised) {
                return;
            }

            UpdateStep();
        }

        private void UpdateStep() {
            float dt = Time.deltaTime;
            if(idle) {
                if(!disableMovement) {
                    idleDelayTimer -= dt;
                    // disableMovement pauses this countdown. When the countdown runs out, the bean
                    // steps forward by itself.
                    if(idleDelayTimer <= 0f) {
                        StepForward();
                    }
                }
            } else if(stepping) {
                stepTimer -= dt;
                // Read on every stepping frame but only used for backward steps.
                var animInfo = animator.GetCurrentAnimatorStateInfo(0);

                // cache this because it can potentially be overwritten by other calls if we don't disable 'stepping'
                bool finished = false;

                // check normal complete
                if(!steppingBackward && stepTimer <= 0f) {
                    finished = true;
                } else if(steppingBackward && stepTimer <= 0f && animInfo.normalizedTime <= 0.05f) {
                    finished = true;
                }
                // All step state is reset before the callbacks run, so callbacks see the bean idle
                // with the final step number.
                if(finished) {
                    bool forward = !steppingBackward;
                    stepping = false;
                    steppingBackward = false;
                    idle = true;
                    // Every wait after the first uses idleDuration.
                    idleDelayTimer = idleDuration;
                    ReverseAnimator(false);

                    animator.SetBool("StepForward", false);
                    animator.SetBool("StepBackward", false);
                    if(onStepComplete != null) {
                        onStepComplete(currentStep, forward);
                    }
                    if(onPerStepComplete != null) {
                        onPerStepComplete(currentStep, forward);
                        onPerStepComplete = null;
                    }
                }
            }
        }
    }
}
