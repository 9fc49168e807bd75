/*
 * An object that input code activates through Interact. Awake picks an animator, using the
 * override first, then its own, then a parent's, and records any 3D and 2D collider. Interact runs
 * OnInteract only while Interactable. With onlyTriggerInPlay set, it also requires the minigame to
 * be between its start and post-game hooks. ForceInteract skips both checks. OnInteract fires the
 * touched trigger, can disable the colliders or the whole object, plays the sound and invokes the
 * UnityEvent.
 */
using UnityEngine;
using UnityEngine.Events;

namespace BELMEZA.Minigame
{
    public class TouchableObject : MinigameEventListener
    {
        public enum InteractTypes {Tap, DragOver, SwipeUp, SwipeDown, SwipeLeft, SwipeRight, Release, TapAndRelease, SwipeAny }; // Need to be included in the Script Serialisation struct
        public InteractTypes interactType;

        public bool Interactable { get; set; }

        [SerializeField]
        private UnityEvent OnInteracted;
        [SerializeField]
        private bool turnOffColliderOnInteract, turnOffOnTouch, onlyTriggerInPlay;
        [SerializeField]
        private string interactSound;
        [SerializeField]
        private Animator overrideAnimator;

        [SerializeField]
        private bool callAnimTriggerOnInteract = true;
        [SerializeField]
        private string touchedAnimTrigger = "Touched";



        /// <summary>
        /// This starts false, so an object with onlyTriggerInPlay set does not respond before the
        /// start hook runs.
        /// </summary>
        private bool minigameInProgress;

        protected Animator anim;
        private Collider attachedCollider;
        public Collider AttachedCollider { get { return attachedCollider; } }

        private Collider2D attachedCollider2D;
        public Collider2D AttachedCollider2D { get { return attachedCollider2D; } }


        // Use this for initialization
        protected override void Awake()
        {
            base.Awake();

            Interactable = true;

            if (overrideAnimator != null)
            {
                anim = overrideAnimator;
            }
            else
            {
                anim = GetComponent<Animator>();
                if (anim == null)
                {
                    anim = GetComponentInParent<Animator>();
                }
            }

            attachedCollider = GetComponent<Collider>();
            attachedCollider2D = GetComponent<Collider2D>();
            
        }

        protected virtual void OnInteract()
        {
            if(callAnimTriggerOnInteract)
            {
                // CallAnimTrigger checks the in-play rule again. So ForceInteract outside play,
                // with onlyTriggerInPlay set, does everything except the animation trigger.
                CallAnimTrigger();
            }
            
            if(turnOffColliderOnInteract)
            {
                if(attachedCollider != null)
                {
                    attachedCollider.enabled = false;
                }
                if(attachedCollider2D != null)
                {
                    attachedCollider2D.enabled = false;
                }
            }

            if(turnOffOnTouch)
            {
                // The sound and the UnityEvent below still run in this same call after the object
                // is deactivated.
                gameObject.SetActive(false);
            }

            if (!AudioController.IsPlaying(interactSound))
            {
                AudioController.Play(interactSound);
            }

            OnInteracted.Invoke();
        }


        

        public void Interact()
        {
            // Must be interactable and (in minigame && in play || not in minigame)
            if (!onlyTriggerInPlay || (onlyTriggerInPlay && minigameInProgress))
            {
                if (Interactable)
                {
                    OnInteract();
                }
            }

        }

        public void ForceInteract()
        {
            OnInteract();
        }

        public void CallAnimTrigger()
        {
            if (!onlyTriggerInPlay || (onlyTriggerInPlay && minigameInProgress))
            {
                if (anim != null)
                {
                    anim.SetTrigger(touchedAnimTrigger);
                }
            }
        }
         
        protected override void OnDestroy()
        {

            base.OnDestroy();

            if (SingletonMonoBehaviour<AudioController>.DoesInstanceExist())
            {
                AudioController.Stop(interactSound);
            }

        }
        #region MINIGAME LISTENERS
        public override System.Action GetMinigameStarted()
        {
            return () => { minigameInProgress = true; };
        }

        public override System.Action GetMinigamePostGame()
        {
            return () => { minigameInProgress = false; };
        }

        #endregion
    }
}
