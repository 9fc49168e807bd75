/*
 * A dial turned by dragging around its centre. A drag stores the dial's rotation and the touch
 * angle at grab time, and each update turns the dial by how far that angle has moved since. Only
 * moves in a direction RotationDir permits are applied, and their signed turns add up in
 * currentCompletion. The pre-game hook scales completedTurns by difficulty and plays a hint wobble
 * from a curve. If completable, going past that many turns calls Complete, which locks the dial as
 * Stuck. The outro hook stops the rotating sound.
 */
using UnityEngine;

namespace BELMEZA.Minigame
{
    [RequireComponent(typeof(CircleCollider2D))]
    public class RotatableCircle : MinigameEventListener, ICompletable, IDWDraggable, IDWDragConditionValidDrag
    {
        public enum RotateDirection { Both, CW, CCW, Stuck }
        public RotateDirection RotationDir;

        [SerializeField]
        private bool completable = false;
        [SerializeField]
        private BELMEZA.Utility.ScaledFloat completedTurns;
        [SerializeField]
        private AnimationCurve rotateHintRotationCurve;
        [SerializeField]
        private float rotateHintTime = 1.0f;
        [SerializeField]
        private bool slippyDrag;

        [SerializeField]
        private string rotatingSound;
        [SerializeField]
        private string rotationCompleteSound;

        [SerializeField]
        private UnityEngine.UI.Image fillImage;

        public delegate void OnRotated(float amount);
        public OnRotated OnRotatedDelegate;

        private bool complete = false;

        /// <summary>
        /// This starts at 0, so Update skips the hint until RotateHint has run.
        /// </summary>
        private float rotateHintEndTime = 0.0f;
        private float startHintRotation;
        private float currentCompletion = 0.0f;



        // Drag variables
        private Quaternion grabStartRotation;
        private Quaternion touchStartRotation;

        protected override void Awake() 
        {
            base.Awake();

        }

        public void RotateHint()
        {
            // completedTurns is scaled only here, so this pre-game hook has to run before drags
            // compare against it.
            completedTurns.UpdateScaling(GameStateManager.Instance.Difficulty);
            startHintRotation = transform.rotation.eulerAngles.z;
            rotateHintEndTime = Time.fixedTime + rotateHintTime;
        }

        protected override void OnDestroy()
        {

            base.OnDestroy();

            if(SingletonMonoBehaviour<AudioController>.DoesInstanceExist())
            {
                AudioController.Stop(rotatingSound);
                AudioController.Stop(rotationCompleteSound);
            }
        }

        protected virtual void Update()
        {
            if(Time.fixedTime < rotateHintEndTime)
            {
                // The curve is sampled by time remaining, going from rotateHintTime down to 0, so
                // it plays back to front and its value at 0 is the last offset used. The offset is
                // added to the z angle held when the hint began.
                transform.rotation = Quaternion.Euler(0, 0, startHintRotation + rotateHintRotationCurve.Evaluate(rotateHintEndTime - Time.fixedTime));
            }

        }

        public virtual void Complete()
        {
            AudioController.Stop(rotatingSound);
            AudioController.Play(rotationCompleteSound);

            // Stuck makes RotationAllowed return false for every later move, which freezes the
            // dial.
            RotationDir = RotateDirection.Stuck;
            complete = true;
        }

        protected bool RotationAllowed(float difference)
        {
            switch(RotationDir)
            {
                case RotateDirection.Both:
                    return true;
                case RotateDirection.CW:
                    // CW accepts only negative differences and CCW only positive ones. A zero
                    // difference passes only under Both.
                    return (difference < 0.0f) ? true : false;
                    
                case RotateDirection.CCW:
                    return (difference > 0.0f) ? true : false;

                case RotateDirection.Stuck:
                    return false;
            }

            return false;

        }


        public virtual void OnDragBegin(Vector3 _pos, TouchCamera _camera)
        {
            grabStartRotation = transform.rotation;
            // Only the z Euler angle of this rotation, built from the circle's position to
            // position-minus-touch, is used later as the baseline touch angle.
            touchStartRotation = Quaternion.FromToRotation(transform.position, transform.position - _pos);
        }

        public virtual void OnDragUpdate(Vector3 _pos)
        {
            // find difference in touch start rotation and current rotation
            Quaternion startRotation = transform.rotation;
            Quaternion currentTouchRot = Quaternion.FromToRotation(transform.position, transform.position - _pos);
            // The change in touch angle since the grab is applied to the rotation held at the
            // grab, so the dial turns through the same angle the finger swept around it.
            Quaternion newRot = grabStartRotation * Quaternion.Euler(0, 0, currentTouchRot.eulerAngles.z - touchStartRotation.eulerAngles.z);

            // Difference from start rot to candidate new rot
            float dif = startRotation.DeltaZRotation(newRot);

            // Play spinning sound
            if (!AudioController.IsPlaying(rotatingSound))
            {
                AudioController.Play(rotatingSound);
            }

            // Check if this rotation is allowed by the RotationDirection, if not return
            bool rotationAllowed = RotationAllowed(dif);

            // Only change the rotation if this rotation is allowed
            if (rotationAllowed)
            {
                transform.rotation = newRot;
                // Dividing by 360 counts whole turns. For example, 90 degrees adds 0.25, and under
                // Both, turns in opposite directions cancel out.
                currentCompletion += dif / 360.0f;

                if(fillImage)
                {
                    // The fill is the fraction of the target reached. For example, 1.5 turns out
                    // of 3 gives a fill of 0.5.
                    fillImage.fillAmount = Mathf.Abs(currentCompletion) / completedTurns.CurrentVal;
                }

                // Complete the circle if necessary
                if (completable && Mathf.Abs(currentCompletion) > completedTurns.CurrentVal)
                {
                    Complete();
                }

                // Invoke rotation delegate
                if(OnRotatedDelegate != null)
                {
                    OnRotatedDelegate(dif);
                }
                
            }
        }

        /// <summary>
        /// Computes the same candidate rotation as OnDragUpdate without applying it, so a move
        /// against the allowed direction can be refused.
        /// </summary>
        public virtual bool IsValidDrag(Vector3 _pos)
        {
            Quaternion startRotation = transform.rotation;
            Quaternion currentTouchRot = Quaternion.FromToRotation(transform.position, transform.position - _pos);
            Quaternion newRot = grabStartRotation * Quaternion.Euler(0, 0, currentTouchRot.eulerAngles.z - touchStartRotation.eulerAngles.z);

            float dif = startRotation.DeltaZRotation(newRot);

            return RotationAllowed(dif);
        }

        public virtual void OnDragEnd(Vector3 _pos)
        {

        }

        public virtual bool IsSlippy()
        {
            return slippyDrag;
        }
        public bool AutoMove()
        {
            return false;
        }

        private void OnGameFinished()
        {
            AudioController.Stop(rotatingSound);
        }

        public virtual bool IsComplete()
        {
            return complete;
        }


        public override System.Action GetMinigamePreGame()
        {
            return RotateHint;
        }

        public override System.Action GetMinigameOutro()
        {
            return OnGameFinished;
        }
    }
}
