/*
 * Runs a jump-timing minigame. A click makes the character jump, and a shark crossing from
 * sharkStartX to sharkEndX loses the game if it enters the collision band while the character is
 * collidable. InitGame scales timing by Difficulty and parks the shark at its start. StartGame
 * begins the shark cycle of waiting offscreen, crossing and resetting. Animation callbacks end the
 * jump and toggle collidability by altitude, while Update keeps the boat loop sound matched to the
 * jump state. Surviving to time up wins.
 */
using BELMEZA.Utility;
using UnityEngine;

namespace BELMEZA.Minigame {
    public class MinigameWaterShark : MiniGame {
        [Header("Water Shark - Hierarchy")]
        [SerializeField] private Animator charAnim;
        [SerializeField] private Animator sharkAnim;
        [SerializeField] private Transform sharkPivot;

        [Header("Water Shark - Tuning")]
        [SerializeField] private float sharkStartX = 5.5f;
        [SerializeField] private float sharkCollideStartX = -2.5f;
        [SerializeField] private float sharkCollideEndX = -4.5f;
        [SerializeField] private float sharkEndX = -6.5f;

        [SerializeField] private ScaledFloat preGameTimeScaled = new ScaledFloat(2.5f, 0.6667f, 0.3333f);
        [SerializeField] private ScaledFloat speed = new ScaledFloat(0.6667f, 1.0f);
        [SerializeField] private ScaledFloat sharkSpeed = new ScaledFloat(1.0f, 2, 2);
        [SerializeField] private ScaledFloat charAnimSpeed = new ScaledFloat(1.0f, 2, 2);

        [Range(0, 1)]
        [SerializeField] private float sharkStartAnimProgress = 0.2f;

        private bool isJumping;

        private SharkStates sharkState;
        private float nextSharkStartTime;
        private float sharkProgress;
        private Vector3 sharkLocalPos;

        private bool characterIsCollidable;

        protected override void InitGame() {
            base.InitGame();

            preGameTimeScaled.UpdateScaling(GameStateManager.Instance.Difficulty);
            speed.UpdateScaling(GameStateManager.Instance.Difficulty);
            sharkSpeed.UpdateScaling(GameStateManager.Instance.Difficulty);
            charAnimSpeed.UpdateScaling(GameStateManager.Instance.Difficulty);

            PreGameTime = preGameTimeScaled.CurrentVal;
            charAnim.speed = charAnimSpeed.CurrentVal;

            isJumping = false;
            characterIsCollidable = true;

            // Copies the pivot's position so the y and z kept in sharkLocalPos match it; only x
            // changes from here on.
            sharkLocalPos = sharkPivot.localPosition;
            sharkLocalPos.x = sharkStartX;
            sharkPivot.localPosition = sharkLocalPos;
        }

        protected override void StartGame() {
            base.StartGame();
            ResetSharkState();
        }

        private void ResetSharkState() {
            sharkState = SharkStates.Offscreen;
            // A new crossing is scheduled 0 to 1 s ahead only while more than 1.5 s remain.
            // Otherwise float.MaxValue keeps the shark offscreen for the rest of the game.
            if(miniGameTimeRemaining > 1.5f) {
                nextSharkStartTime = Time.time + Random.Range(0.0f, 1.0f);
            }
            else {
                nextSharkStartTime = float.MaxValue;
            }
        }

        public override void UpdateGamePlay() {
            base.UpdateGamePlay();

            UpdateCharacter();
            UpdateShark();
        }

        protected override void Update() {
            base.Update();

            // Outside the pre-game delay and play, all four shark sounds are stopped on every
            // frame.
            if(state != MinigameStates.PreGameDelay && state != MinigameStates.InPlay) {
                AudioController.Stop("SharkJump_Boat");
                AudioController.Stop("SharkJump_Jump");
                AudioController.Stop("SharkJump_BoatWithWater");
                AudioController.Stop("SharkJump_Land");
                return;
            }

            if(isJumping) {
                AudioController.Stop("SharkJump_BoatWithWater");
                // The IsPlaying check keeps the loop from restarting each frame.
                if(!AudioController.IsPlaying("SharkJump_Boat")) {
                    AudioController.Play("SharkJump_Boat");
                }
            }
            else {
                AudioController.Stop("SharkJump_Boat");
                if(!AudioController.IsPlaying("SharkJump_BoatWithWater")) {
                    AudioController.Play("SharkJump_BoatWithWater");
                }
            }
        }

        private void UpdateCharacter() {
            // Only one jump runs at a time, and OnCharacterJumpLanded clears isJumping.
            if(!isJumping) {
                if(Input.GetMouseButtonDown(0) && !ExtensionMethods.IsOverUI()) {
                    charAnim.SetTrigger("Jump");
                    AudioController.Play("SharkJump_Jump");
                    isJumping = true;
                }
            }
        }

        private void UpdateShark() {
            if(sharkState == SharkStates.Offscreen) {
                if(Time.time > nextSharkStartTime) {
                    sharkProgress = 0.0f;
                    sharkState = SharkStates.ComingOnScreen;
                }
            }
            else {
                sharkProgress += sharkSpeed.CurrentVal * Time.deltaTime;
                // The lerp is unclamped, so x keeps going past sharkEndX until the reset below.
                // With the default ends, progress 0.5 gives 5.5 + (-6.5 - 5.5) * 0.5 = -0.5.
                sharkLocalPos.x = Mathf.LerpUnclamped(sharkStartX, sharkEndX, sharkProgress);
                sharkAnim.transform.localPosition = sharkLocalPos;

                if(sharkProgress > 1.0f) {
                    ResetSharkState();
                }
                else if(sharkState == SharkStates.ComingOnScreen) {
                    // With the default 0.2, the shark's jump trigger fires once x passes 5.5 - 12
                    // * 0.2 = 3.1.
                    if(sharkProgress > sharkStartAnimProgress) {
                        sharkAnim.SetTrigger("Jump");
                        sharkState = SharkStates.Jumping;
                    }
                }

                // With the defaults, the band lies between progress (5.5 + 2.5) / 12 ≈ 0.667 and
                // (5.5 + 4.5) / 12 ≈ 0.833. At a sharkSpeed of 2, the shark spends about 0.083 s
                // in it.
                if(characterIsCollidable && sharkLocalPos.x < sharkCollideStartX && sharkLocalPos.x > sharkCollideEndX) {
                    GameFailed();
                }
            }
        }

        protected override bool TimeUpWasGameWon() {
            return true;
        }

        public override int GetScore() {
            return bIsVictory ? GetDefaultScore() : 0;
        }

        public void OnCharacterJumpLanded() {
            isJumping = false;
            AudioController.Play("SharkJump_Land");
        }

        public void OnCharacterAltitudeHigh() {
            // While the character is high, the shark can cross the band without failing the game.
            characterIsCollidable = false;
        }

        public void OnCharacterAltitudeLow() {
            characterIsCollidable = true;
        }

        enum SharkStates {
            Offscreen,
            ComingOnScreen,
            Jumping,
        };
    }
}
