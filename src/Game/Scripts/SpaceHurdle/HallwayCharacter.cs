/*
 * Moves a character up and down a hallway. Holding the pointer when it is not over UI accelerates
 * it down, and releasing accelerates it up. Entering any trigger reports death through onDeath.
 * The force is scaled by the game difficulty once at Start, and the per-frame update is handed to
 * the minigame through GetMinigameUpdate.
 */
using UnityEngine;
using BELMEZA.Utility;

namespace BELMEZA.Minigame
{
    public class HallwayCharacter : MinigameEventListener
    {
        public SpawnCharacter character { get; private set; }
        public Collider rootCollider { get; private set; }

        [SerializeField] ScaledFloat movementForce;
        /// <summary>
        /// Vertical limits in world units. Passing either one snaps the position back to it and
        /// stops all motion.
        /// </summary>
        [SerializeField] float collisionTopY, collisionBottomY;

        Vector3 velocity;

        [SerializeField] public GameObject shadow;

        public delegate void OnDeathF();
        public OnDeathF onDeath;

        protected override void Awake()
        {
            base.Awake();
            character = GetComponentInChildren<SpawnCharacter>();
            rootCollider = GetComponent<Collider>();
        }

        void Start()
        {
            movementForce.UpdateScaling( GameStateManager.Instance.Difficulty );
        }

        void MinigameUpdate()
        {
            if ( Input.GetMouseButton(0) && !ExtensionMethods.IsOverUI() )
            {
                // The force is doubled while it opposes the current velocity, so reversing is
                // quicker than speeding up. Example: moving up at 3 with a force of 10 while
                // holding, y velocity drops by 20 per second until it reaches zero, then by 10 per
                // second.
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

            // The limits are checked before this frame's move, so they test last frame's position.
            if ( transform.position.y > collisionTopY )
            {
                transform.position = new Vector3( transform.position.x, collisionTopY, transform.position.z );
                velocity = Vector3.zero;
            }
            if ( transform.position.y < collisionBottomY )
            {
                transform.position = new Vector3( transform.position.x, collisionBottomY, transform.position.z );
                velocity = Vector3.zero;
            }

            transform.position += velocity * Time.deltaTime;
        }

        void OnTriggerEnter(Collider other)
        {
            // The null check lets the character run with no listener attached.
            if(onDeath != null)
            {
                onDeath();
            }
        }

        public override System.Action GetMinigameUpdate()
        {
            return MinigameUpdate;
        }
    }
}
