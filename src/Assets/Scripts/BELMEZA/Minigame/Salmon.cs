/*
 * Animates one salmon's leap in the salmon minigame and reports how the leap ends. Init resets the
 * fish and starts the entry ripple. Each update then either registers a tap on the fish's collider
 * or advances a 0..1 progress value that drives position along a height curve and rotation.
 * Animation events relayed from the child animators finish each outcome. The tap animation reports
 * the tap and hands the salmon back for reuse, and the ripple after a completed jump reports an
 * escape.
 */
using BELMEZA.Minigame;
using SVGImporter;
using UnityEngine;

namespace BELMEZA.Minigame
{
    public class Salmon : MinigameEventListener
    {
        [Header("Hierarchy & Animation")]
        [SerializeField]
        private SVGRenderer mainSVGRenderer = null;
        [SerializeField]
        private Animator fishAnim = null;
        [SerializeField]
        private Animator rippleAnim = null;

        [Header("Movement")]
        [SerializeField]
        private Transform fishColliderTransform = null;
        [SerializeField]
        private Transform fishRotatorTransform = null;
        [SerializeField]
        private AnimationCurve verticalOffset = null;

        // vars
        [SerializeField]
        private float jumpDistance = 3F;
        [SerializeField]
        private float jumpHeight = 2F;
        [SerializeField]
        private float jumpRotationZ = -135F;
        [SerializeField]
        private string tappedAnimTrigger = "Tapped";

        private MinigameOutdoorsSalmon parentMiniGame;

        private float progress;
        private float progressSpeed;

        private Vector3 fishPos;
        private Vector3 fishEulers;
        private float jumpDuration;
        private bool stateFinished;

        public void Init(MinigameOutdoorsSalmon _parentMiniGame, float _jumpDuration, int _sortingLayer)
        {
            // set vars
            parentMiniGame = _parentMiniGame;
            jumpDuration = _jumpDuration;
            stateFinished = false;

            // calculate vars
            progress = 0.0F;
            // This is progress per second: a jumpDuration of 2 s gives 0.5, so the leap takes 2 s.
            progressSpeed = 1F / jumpDuration;

            // reset pos and rot
            fishPos = fishEulers = Helpers.Vec3Zero;
            transform.localEulerAngles = Helpers.Vec3Zero;

            // set sorting layer
            mainSVGRenderer.sortingOrder = _sortingLayer;

            // handle ripple anim
            rippleAnim.transform.localPosition = Helpers.Vec3Zero;
            rippleAnim.gameObject.SetActive(true);
            rippleAnim.Rebind();

            // handle fish state
            fishAnim.gameObject.SetActive(true);
            fishAnim.Rebind();

            // update fish pos and rot
            MinigameUpdate();
        }

        void MinigameUpdate()
        {
            // The tap test does not depend on stateFinished.
            if (Input.GetMouseButtonDown(0) && parentMiniGame.touchCamera.CheckForTouchingGameObject(Input.mousePosition) == fishColliderTransform.gameObject)
            {
                AudioController.Play("Climbing_UI_Appear");

                // tap event
                stateFinished = true;
                fishAnim.SetTrigger(tappedAnimTrigger);
            }
            else if (!stateFinished)
            {
                // jump event
                progress += progressSpeed * Time.deltaTime;
                // Clamping to 1 and playing a ripple at the fish's position mark the end of the
                // leap.
                if (progress > 1F)
                {
                    stateFinished = true;

                    fishAnim.gameObject.SetActive(false);

                    // completed
                    progress = 1F;
                    rippleAnim.transform.position = fishColliderTransform.position;
                    rippleAnim.gameObject.SetActive(true);
                    rippleAnim.Rebind();
                }

                // update pos
                fishPos.x = progress * jumpDistance;
                fishPos.y = verticalOffset.Evaluate(progress) * jumpHeight;
                fishColliderTransform.localPosition = fishPos;

                // update rotation
                fishEulers.z = progress * jumpRotationZ;
                fishRotatorTransform.localEulerAngles = fishEulers;
            }
        }

        public override System.Action GetMinigameUpdate()
        {
            return MinigameUpdate;
        }

        /// <summary>
        /// The tap is reported before the salmon is recycled.
        /// </summary>
        public void TapAnimComplete()
        {
            // report tap
            parentMiniGame.OnTapSalmon(gameObject);

            // recycle the salmon
            parentMiniGame.RecycleSalmon(gameObject);
        }

        /// <summary>
        /// The ripple also plays at Init, when progress is 0, so only the ripple after a finished
        /// leap reports an escape.
        /// </summary>
        public void RippleAnimComplete()
        {
            // hide entity
            rippleAnim.gameObject.SetActive(false);
            
            // check if we have escaped
            if(progress >= 1F)
                parentMiniGame.SalmonEscaped(gameObject);
        }
    }
}
