/*
 * Moves a surfer up and down with the pointer: hold to go down, release to go up. It sorts the
 * sprite by height and reports any trigger contact through OnHitAnythingDelegate.
 */
using UnityEngine;
using BELMEZA.Utility;

namespace BELMEZA.Minigame
{
    public class SurferCharacter : MinigameEventListener
    {
        public delegate void OnHitAnything();
        public OnHitAnything OnHitAnythingDelegate;

        [SerializeField] ScaledFloat movementForce;


        [SerializeField] SVGImporter.SVGRenderer svgRenderer;

        Vector3 velocity;

        protected override void Awake()
        {
            base.Awake();
        }

        void Start()
        {
            // Scales the force by the difficulty once. Later difficulty changes are not applied.
            movementForce.UpdateScaling( GameStateManager.Instance.Difficulty );
        }

        void MinigameUpdate()
        {
            if ( Input.GetMouseButton( 0 ) && !ExtensionMethods.IsOverUI() )
            {
                // Pushing against the current motion uses double force, so changes of direction
                // are quicker.
                if(velocity.y > 0){
                    velocity += Vector3.down * movementForce.CurrentVal * 2 * Time.deltaTime;
                }else{
                    velocity += Vector3.down * movementForce.CurrentVal * Time.deltaTime;
                }
            }
            else
            {
                if(velocity.y < 0){
                    velocity += Vector3.up * movementForce.CurrentVal * 2 * Time.deltaTime;
                }else{
                    velocity += Vector3.up * movementForce.CurrentVal * Time.deltaTime;
                }
            }

            transform.position += velocity * Time.deltaTime;
            // Lower objects draw on top: y 1.25 gives -12 and y -0.5 gives 5. The cast truncates
            // toward zero, so any y between -0.1 and 0.1 gives 0.
            svgRenderer.sortingOrder = -(int)(transform.position.y * 10);
        }

        void OnTriggerEnter(Collider other){
            if ( OnHitAnythingDelegate != null )
            {
                OnHitAnythingDelegate();
            }
        }

        public override System.Action GetMinigameUpdate()
        {
            return MinigameUpdate;
        }
    }
}
