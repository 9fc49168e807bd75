/*
 * Drives the player in a river-crossing game, jumping one row at a time on each tap. A jump snaps
 * the character to its current row's height and follows a curve scaled by the row spacing. On
 * landing, the row advances and the obstacle in that row is checked. Landing within the obstacle's
 * bounds parents the character to it, so it travels along, and makes the obstacle bob, while
 * missing starts the dying state. Passing the last spawned row signals victory. Death and victory
 * go out through the two delegates.
 */
using UnityEngine;
using SVGImporter;
using BELMEZA.Minigame;

namespace BELMEZA.Minigame
{
    public class RiverPlayer : MinigameEventListener
    {
        public delegate void CharacterWinLoss();

        [SerializeField]
        private AnimationCurve jumpCurve = null;

        [SerializeField]
        private Animator animController = null;
        [SerializeField]
        private SVGRenderer svgRenderer = null;
        [SerializeField]
        private MinigameOutdoorsRiver riverMinigame = null;

        private Transform originalParent;

        private float jumpStartTime;
        private float jumpEndTime;
        private float jumpStartY;

        public CharacterWinLoss CharacterDiedDelegate;
        public CharacterWinLoss CharacterWonDelegate;

        private enum CharacterState
        {
            Idle,
            Jumping,
            Dying,
            Victory
        }

        private CharacterState characterState;
        public int CurrentRow { get; set; }

        private float timeWhenDead;

        protected override void Awake()
        {
            base.Awake();

            originalParent = transform.parent;

            // Clamping makes any evaluation past the last key return the final value instead of
            // wrapping.
            jumpCurve.postWrapMode = WrapMode.Clamp;
            SetCharacterState(CharacterState.Idle);

            // Starts one row before the first, because JumpEnded increments the row before looking
            // it up.
            CurrentRow = -1;
        }

        void MinigameUpdate()
        {
            switch (characterState)
            {
                case CharacterState.Idle:
                    if (Input.GetMouseButtonDown(0) && !ExtensionMethods.IsOverUI())
                    {
                        Jump();
                    }
                    break;
                case CharacterState.Jumping:
                    if (Time.fixedTime > jumpEndTime)
                    {
                        JumpEnded();
                        AudioController.Play("River_Land");
                    }
                    else
                    {
                        // The curve value is multiplied by the row spacing, so a curve ending at 1
                        // lands exactly one row up.
                        transform.position = new Vector3(transform.position.x, jumpStartY + jumpCurve.Evaluate(Time.fixedTime - jumpStartTime) * riverMinigame.HeightPerColumn, transform.position.z);
                    }
                    break;
            }



        }

        private void Jump()
        {
            AudioController.Play("River_Jump");
            jumpStartTime = Time.fixedTime;
            // The jump lasts until the time of the curve's last key.
            jumpEndTime = jumpCurve.keys[jumpCurve.keys.Length - 1].time + jumpStartTime;
            transform.position = new Vector3(transform.position.x, riverMinigame.GetRowHeight(CurrentRow), transform.position.z);
            jumpStartY = transform.position.y;
            SetCharacterState(CharacterState.Jumping);
            // Detaching from any obstacle being ridden stops the jump from moving along with it.
            transform.parent = originalParent;
        }

        private void JumpEnded()
        {
            SetCharacterState(CharacterState.Idle);
            CurrentRow++;

            // The +2 puts the character above the same row's obstacle (+0) and its wave (+1).
            svgRenderer.sortingOrder = 3000 - (int)(riverMinigame.GetRowHeightFromBottom(CurrentRow) * 100) + 2;

            RiverObstacle rowObstacle = riverMinigame.GetObstacleInRow(CurrentRow);

            // If the obstacle in this row is also missed, Dying is set after Victory and both
            // delegates fire.
            if (CurrentRow >= riverMinigame.NumSpawns)
            {
                SetCharacterState(CharacterState.Victory);
            }

            if (rowObstacle)
            {
                float minX = rowObstacle.GetBounds().min.x;
                float maxX = rowObstacle.GetBounds().max.x;

                // Only x is tested: the character must land inside the obstacle's horizontal
                // extent.
                if (transform.position.x >= minX && transform.position.x <= maxX)
                {
                    transform.parent = rowObstacle.transform;
                    rowObstacle.Bob();
                }
                else
                {
                    SetCharacterState(CharacterState.Dying);
                }
            }


        }

        void SetCharacterState(CharacterState state)
        {
            characterState = state;

            switch (state)
            {
                case CharacterState.Idle:
                    // Idle holds the first frame of the jump animation by setting the playback
                    // speed to zero.
                    animController.Play("Jump", 0, 0.0f);
                    animController.speed = 0.0f;
                    break;
                case CharacterState.Jumping:
                    animController.Play("Jump", 0, 0.0f);
                    animController.speed = 1.0f;
                    break;
                case CharacterState.Dying:
                    animController.Play("Fail", 0, 0.0f);
                    animController.speed = 1.0f;
                    if (CharacterDiedDelegate != null) { CharacterDiedDelegate(); }
                    break;
                case CharacterState.Victory:
                    if (CharacterWonDelegate != null) { CharacterWonDelegate(); }
                    break;
                default:
                    break;
            }
        }

        public override System.Action GetMinigameUpdate()
        {
            return MinigameUpdate;
        }
    }
}
