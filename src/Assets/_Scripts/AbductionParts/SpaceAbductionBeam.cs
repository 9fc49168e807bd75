/*
 * Runs a beam's animator and the spline slider that carries its assigned cow. Init supplies the
 * two durations that Update divides by, so it must run before the beam is used. While the beam is
 * on, Update moves a Floating cow up at 1/moveUpTime of the path per second. While it is off,
 * Update drains the path at 1/turnOffTime per second. Once the path reaches zero with a cow still
 * set, the cow is sent to GettingUp and released.
 */
using UnityEngine;

namespace BELMEZA.Minigame
{
    /// <summary>
    /// Scripts controlling the beam which is associated with a 'Cow' script.
    /// </summary>
    [RequireComponent(typeof(Animator))]
    public class SpaceAbductionBeam : MonoBehaviour 
    {
        [SerializeField]
        private SplinePather spline;
        public SplinePather Spline { get { return spline; } }

        public Animator BeamAnim { get { return beamAnim; } }

        private float turnOffTime;
        private float moveUpTime;

        private bool isOn = false;

        private Animator beamAnim;
        private SpaceAbductionCow cow;
        private CircleCollider2D sliderCollider;

        void Awake()
        {
            beamAnim = GetComponent<Animator>();
        }

        void Start()
        {
            // This is read in Start rather than Awake, because the slider assigns DragCollider in
            // its own Awake.
            sliderCollider = Spline.PathSlider.DragCollider;
        }

        public void Init(float _moveUpTime, float _beamDropTime)
        {
            moveUpTime = _moveUpTime;
            turnOffTime = _beamDropTime;
        }

        public void SetCow(SpaceAbductionCow _cow)
        {
            // Passing the same cow again does nothing, so the slider is not reset to zero partway
            // through an abduction.
            if(cow == _cow)
            {
                return;
            }

            cow = _cow;

            if(cow)
            {
                Spline.gameObject.SetActive(true);
                Spline.SplineCompletion = 0.0f;
            }
            else
            {
                Spline.SplineCompletion = 0.0f;
                Spline.gameObject.SetActive(false);
            }
        }

        public void TurnOn()
        {
            isOn = true;
            beamAnim.SetBool("IsOn", true);
            sliderCollider.enabled = true;
        }

        public void TurnOff()
        {
            isOn = false;
            beamAnim.SetBool("IsOn", false);
            sliderCollider.enabled = false;

            if(cow)
            {
                // The cow is marked Dragged, so as Update drains the slider, the cow's
                // value-changed handler sees completion reach zero and puts itself into GettingUp.
                cow.SetState(SpaceAbductionCow.CowState.Dragged);
            }
        }

        public void Update()
        {
            if(isOn)
            {
                if(cow && cow.State == SpaceAbductionCow.CowState.Floating)
                {
                    Spline.SplineCompletion += Time.deltaTime / moveUpTime;
                }
            }
            else if(Spline.SplineCompletion > 0)
            {
                // For example, with turnOffTime 0.5 at 0.02 s per frame, 0.04 is removed each
                // frame. The value can dip below zero, and the following else-if then finishes
                // with the cow.
                Spline.SplineCompletion -= Time.deltaTime / turnOffTime;
            }
            else if(cow) // Finished with cow
            {
                cow.SetState(SpaceAbductionCow.CowState.GettingUp);
                SetCow(null);
            }
        }
    }
}
