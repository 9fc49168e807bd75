/*
 * Takes one cow through an abduction. Abduct starts an Intro that lerps the cow from its spawn
 * point to the start of the beam's spline. Floating then parents the cow to the beam's slider and
 * subscribes to the slider's drag and value-changed events. Dragging switches between Dragged and
 * Floating. Completion reaching 1 reports CowDied to the minigame. Draining to 0 while Dragged
 * reports CowFinished and enters GettingUp, which unhooks the events and frees the beam.
 * RunningAway moves the cow the way it faces and sets the completable flag once outroTime has
 * passed.
 */
using UnityEngine;

namespace BELMEZA.Minigame
{
    [RequireComponent(typeof(Animator))]
    public class SpaceAbductionCow : MonoBehaviour, ICompletable
    {
        [SerializeField]
        private float introTime = 1.0f;
        [SerializeField]
        private float outroSpeed = 10.0f;
        [SerializeField]
        private float outroTime = 2.0f;



        private SpaceAbductionBeam beam;
        private Transform startTrans;
        private Animator anim;
        private MinigameSpaceCowAbduction minigame;

        public CowState State { get; private set; }

        private Vector3 startPos = Vector3.zero;
        private Vector3 startScale;
        private float introStartedTime;

        private float timeToComplete;
        private bool complete;

        public enum CowState { Idle, Intro, Floating, Dragged, GettingUp, RunningAway}

        void Awake()
        {
            anim = GetComponent<Animator>();
            startPos = transform.position;
            startTrans = transform.parent;
            startScale = transform.localScale;

            SetState(CowState.Idle);
        }

        public void Abduct(MinigameSpaceCowAbduction _minigame, SpaceAbductionBeam _beam)
        {
            bool panic = ExtensionMethods.RandomBool();
            anim.SetBool("IsPanic", panic);

            beam = _beam;
            SetState(CowState.Intro);
            minigame = _minigame;
        }

        void Update()
        {
            // Pins z to -1 at the start of every frame, which also covers frames after the cow is
            // reparented. The Intro lerp below then replaces the whole position with its own.
            transform.position = new Vector3(transform.position.x, transform.position.y, -1.0f);

            switch(State)
            {
                case CowState.Intro:
                    // Progress is measured from the fixedTime stored when Intro began. For
                    // example, with introTime 1 and 0.5 s elapsed, progress is 0.5, so the cow is
                    // halfway to the spline start. Lerp clamps values above 1 to the end point.
                    float introProgress = (Time.fixedTime - introStartedTime) / introTime;

                    transform.position = Vector3.Lerp(startPos, beam.Spline.Spline.GetPositionOnSpline(0), introProgress);

                    if (introProgress >= 1.0f)
                    {
                        SetState(CowState.Floating);
                    }

                    break;
                case CowState.RunningAway:
                    // The sign of the x scale, set by SetCorrectFacing, picks the direction: a
                    // negative scale moves the cow left.
                    transform.position += Vector3.right * transform.localScale.x * outroSpeed * Time.deltaTime;
                    // Once the deadline passes, complete stays true and the trot loop is told to
                    // stop on every later frame.
                    if(Time.fixedTime >= timeToComplete)
                    {
                        complete = true;

                        if(SingletonMonoBehaviour<AudioController>.DoesInstanceExist())
                        {
                            AudioController.Stop("CowAbduction_CowTrott_Loop");   
                        }
                    }
                    break;
            }
        }

        #region DRAG CALLBACKS
        private void OnDragBegin()
        {
            SetState(CowState.Dragged);
        }

        private void OnDragEnd()
        {
            if (State == CowState.Dragged)
            {
                SetState(CowState.Floating);
            }
        }

        private void OnCowMoved()
        {
            // beam is null once GettingUp has run, so late notifications after release are
            // ignored.
            if (!beam) return;

            // Completion at or above 1 means the cow reached the end of the beam's path.
            if (beam.Spline.SplineCompletion >= 1.0f)
            {
                minigame.CowDied(this);
            }

            // States the cow does not need to get up if they're dragged off (esp. RunningAway)
            if (beam.Spline.SplineCompletion <= 0 && State == CowState.Dragged)
            {
                SetState(CowState.GettingUp);
                minigame.CowFinished(this);
            }
        }
        #endregion

        public void SetState(CowState _state)
        {
            // The old state lets Floating tell a first arrival from Intro apart from a return
            // after a drag ends.
            CowState oldState = State;
            State = _state;

            switch(State)
            {
                case CowState.Idle:
                    break;
                case CowState.Intro:
                    introStartedTime = Time.fixedTime;
                    anim.SetBool("IntroPulled", true);
                    break;
                case CowState.Floating:
                    if(oldState == CowState.Intro)
                    {
                        SetCorrectFacing();
                        AudioController.Play("CowAbduction_Moo");
                    }

                    beam.SetCow(this);
                    // Each handler is removed before it is added, so it is subscribed exactly
                    // once, even though Floating is entered again after every drag.
                    beam.Spline.OnDragStartDelegate -= OnDragBegin;
                    beam.Spline.OnDragEndDelegate -= OnDragEnd;
                    beam.Spline.OnValueChangedDelegate -= OnCowMoved;
                    beam.Spline.OnDragStartDelegate += OnDragBegin;
                    beam.Spline.OnDragEndDelegate += OnDragEnd;
                    beam.Spline.OnValueChangedDelegate += OnCowMoved;
                    anim.SetBool("IntroPulled", false);
                    anim.SetBool("BeingDragged", false);
                    // Sitting at local zero under the slider makes the cow follow every
                    // SplineCompletion change.
                    transform.parent = beam.Spline.PathSlider.transform;
                    transform.localPosition = Vector3.zero;
                    break;
                case CowState.Dragged:
                    anim.SetBool("BeingDragged", true);
                    break;
                case CowState.GettingUp:
                    AudioController.Play("CowAbduction_CowDrop");
                    anim.SetTrigger("DraggedOut");
                    // The cow returns to its spawn parent but keeps its world position, so it
                    // stays where it was dropped.
                    transform.parent = startTrans;
                    beam.Spline.OnDragStartDelegate -= OnDragBegin;
                    beam.Spline.OnDragEndDelegate -= OnDragEnd;
                    beam.Spline.OnValueChangedDelegate -= OnCowMoved;
                    // The beam's cow is cleared before the reference is dropped. SetCow(null)
                    // resets the slider to 0 and hides it.
                    beam.SetCow(null);
                    beam = null;
                    break;
                case CowState.RunningAway:
                    AudioController.Play("CowAbduction_CowTrott_Loop");
                    // The deadline is checked each frame in Update's RunningAway case.
                    timeToComplete = Time.fixedTime + outroTime;
                    break;
            }
        }

        void OnDestroy()
        {
            if (SingletonMonoBehaviour<AudioController>.DoesInstanceExist())
            {
                AudioController.Stop("CowAbduction_CowTrott_Loop");
            }
        }

        void SetCorrectFacing()
        {
            // Outside ±1 on x, the cow gets the scale sign that RunningAway turns into moving away
            // from the centre; for example, x = -3 gives a negative scale and a run to the left.
            // Between -1 and 1 the facing is random.
            if(transform.position.x < -1.0f)
            {
                transform.localScale = new Vector3(Mathf.Abs(startScale.x) * -1.0f, startScale.y, startScale.z);
            }
            else if(transform.position.x > 1.0f)
            {
                transform.localScale = new Vector3(Mathf.Abs(startScale.x) * 1.0f, startScale.y, startScale.z);
            }
            else
            {
                if(ExtensionMethods.RandomBool())
                {
                    transform.localScale = new Vector3(Mathf.Abs(startScale.x) * -1.0f, startScale.y, startScale.z);
                }
                else
                {
                    transform.localScale = new Vector3(Mathf.Abs(startScale.x) * 1.0f, startScale.y, startScale.z);
                }
            }
        }

        public bool IsComplete()
        {
            return complete;
        }
    }
}
