/*
 * Runs a side-scrolling runner as a four-state machine: grounded, rising, hanging at the top of a
 * jump, and falling. Each minigame update applies the current state's rules. It then moves the
 * character right at the scaled speed unless a linecast finds a wall ahead, moves it vertically by
 * the current velocity, and passes the state to the animator as an integer. SetState is where
 * velocity and jump bookkeeping are reset on entry to a state. Taps only start jumps after the
 * start event, and the post-game event sends the character into one final rise.
 */
using BELMEZA.Utility;
using UnityEngine;

namespace BELMEZA.Minigame
{
    public class ParkourCharacter : MinigameEventListener
    {
        /// <summary>
        /// The animator receives these as integers 0 to 3, so their order matters.
        /// </summary>
        private enum CharacterState
        {
            Grounded,
            Rising,
            JumpHang,
            Falling
        }

        [Header("Parkour Character")]
        public ScaledFloat speed;

        [SerializeField]
        private float jumpHeight = 6;

        [SerializeField]
        private ScaledFloat jumpStrength;
        [SerializeField]
        private ScaledFloat jumpHangTime;
        [SerializeField]
        private ScaledFloat fallStrength;

        [SerializeField]
        private float verticalCheck = 2;
        [SerializeField]
        private float horizontalCheck = 2.4f;
        [SerializeField]
        private float groundOffset = 1.7f;

        private CharacterState characterState;
        private Animator animator;

        /// <summary>
        /// This is the Y position where the current rise began; the rise ends once the character is
        /// jumpHeight above it.
        /// </summary>
        private float leftGroundHeight;
        private float jumpExitTime;

        private Vector2 velocity;

        private bool minigameInProgress = false;


        protected override void Awake()
        {
            base.Awake();

            animator = GetComponent<Animator>();
        }

        private void Start()
        {

            // Starting airborne lets the first ground hit snap the character onto the floor.
            SetState(CharacterState.Falling);
        }

        void MinigameUpdate()
        {
            switch (characterState)
            {
                case CharacterState.Grounded:
                    velocity = new Vector2(velocity.x, 0.0f);

                    // The tap check below still runs in the same update, so a tap on the frame the
                    // ground is lost turns the fall into a rise.
                    if (!CheckGround(out _))
                    {
                        SetState(CharacterState.Falling);
                    }

                    if (Input.GetMouseButtonDown(0) && minigameInProgress && !ExtensionMethods.IsOverUI())
                    {
                        SetState(CharacterState.Rising);
                    }
                    break;
                case CharacterState.Rising:
                    // For example, leaving the ground at y 1 with jumpHeight 6, rising ends once y
                    // passes 7.
                    if (transform.position.y > leftGroundHeight + jumpHeight)
                    {
                        SetState(CharacterState.JumpHang);
                    }
                    break;
                case CharacterState.JumpHang:
                    if (Time.fixedTime > jumpExitTime)
                    {
                        SetState(CharacterState.Falling);
                    }
                    break;
                case CharacterState.Falling:
                    // Subtracted once per update, with no deltaTime factor. Entering the state at
                    // -2 with fallStrength 0.5, the velocity is -3.5 after three updates.
                    velocity -= new Vector2(0.0f, fallStrength.CurrentVal);
                    bool onGround = CheckGround(out float groundY);
                    if (onGround)
                    {
                        // Placing the origin groundOffset above the hit point keeps the character
                        // at the same height over the floor on every landing.
                        transform.position = new Vector2(transform.position.x, groundY + groundOffset);
                        SetState(CharacterState.Grounded);
                    }
                    break;
                default:
                    break;
            }

            float moveSpeed = speed.CurrentVal;
            if (CheckWall())
            {
                moveSpeed = 0.0f;
            }

            // Both the horizontal speed and the vertical velocity are treated as units per second.
            transform.position += new Vector3(moveSpeed, velocity.y, 0.0f) * Time.deltaTime;
            animator.SetInteger("CharacterState", (int)characterState);
        }

        private bool CheckGround(out float groundY)
        {
            groundY = 0;

            // Ground counts only within verticalCheck units below the origin. With the defaults of
            // 2 and a groundOffset of 1.7, a landed origin stays inside that range, so the next
            // check still finds ground.
            RaycastHit2D hit = Physics2D.Linecast(transform.position, transform.position - Vector3.up * verticalCheck);
            if (hit)
            {
                groundY = hit.point.y;
                return true;
            }

            return false;
        }

        private bool CheckWall()
        {
            // Casts rightward for horizontalCheck units from one unit below the origin. Any hit
            // stops horizontal movement but not vertical movement.
            RaycastHit2D hit = Physics2D.Linecast(transform.position - new Vector3(0, 1), transform.position + (Vector3.right * horizontalCheck) - new Vector3(0, 1));
            if (hit)
            {
                return true;
            }

            return false;
        }

        private void SetState(CharacterState charState)
        {
            characterState = charState;

            switch (characterState)
            {
                case CharacterState.Grounded:
                    velocity = new Vector2(velocity.x, 0.0f);
                    break;
                case CharacterState.Rising:
                    leftGroundHeight = transform.position.y;
                    velocity = new Vector2(velocity.x, jumpStrength.CurrentVal);
                    break;
                case CharacterState.JumpHang:
                    jumpExitTime = Time.fixedTime + jumpHangTime.CurrentVal;
                    velocity = new Vector2(velocity.x, 0.0f);
                    break;
                case CharacterState.Falling:
                    // A fall starts at a small downward speed rather than zero, so the first
                    // updates already move the character down.
                    velocity = new Vector2(velocity.x, -2.0f);
                    break;
                default:
                    break;
            }
        }

        #region Pre/Post Minigame

        void MinigamePreGame()
        {
            // Scaling is applied before play so that CurrentVal returns the difficulty-adjusted
            // values.
            speed.UpdateScaling(GameStateManager.Instance.Difficulty);
            jumpStrength.UpdateScaling(GameStateManager.Instance.Difficulty);
            fallStrength.UpdateScaling(GameStateManager.Instance.Difficulty);
            jumpHangTime.UpdateScaling(GameStateManager.Instance.Difficulty);
        }

        void MinigameStarted()
        {
            minigameInProgress = true;
        }

        void MinigameFinished()
        {
            SetState(CharacterState.Rising);
            // This overrides the height SetState just stored, so the final rise lasts until y
            // exceeds jumpHeight measured from 0, which is 6 with the default.
            leftGroundHeight = 0.0f;
        }

        #endregion

        public override System.Action GetMinigamePreGame()
        {
            return MinigamePreGame;
        }

        public override System.Action GetMinigameStarted()
        {
            return MinigameStarted;
        }

        public override System.Action GetMinigamePostGame()
        {
            return MinigameFinished;
        }

        public override System.Action GetMinigameUpdate()
        {
            return MinigameUpdate;
        }
    }
}
