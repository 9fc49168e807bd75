/*
 * Runs a jump-timing game in which cracks slide across the ice from crackStartX to crackEndX, and
 * the skater must be airborne while one passes the collision window. A tap starts a jump
 * animation. Public callbacks clear the jump and switch collidability at the high and low points
 * of its arc, so only the stretch between those callbacks is safe. A new crack starts 0 to 1
 * seconds after the last ends unless 1.5 seconds or less remain; a hit fails the game and reaching
 * the time limit wins.
 */
using UnityEngine;

namespace BELMEZA.Minigame
{
    public class MinigameWinterSkating : MiniGame
    {

        enum CrackStates
        {
            Offscreen, // Before it's advancing onscreen
            ComingOnScreen
        } // NOTE: Once on screen there's no real internal states

        [Header("Winter Skating - Hierarchy")]
        [SerializeField] Animator charAnim;
        [SerializeField] Animator crackAnim;
        [SerializeField] Animator snowAnim;
        [SerializeField] Transform crackPivot;

        [Header("Winter Skating - Tuning")]
        [SerializeField] float crackStartX = 5.5f;
        [SerializeField] float crackCollideStartX = -2.5f;
        [SerializeField] float crackCollideEndX = -4.5f;
        [SerializeField] float crackEndX = -6.5f;
        [SerializeField] Utility.ScaledFloat preGameTimeScaled = new Utility.ScaledFloat(2.5f, 0.6667f, 0.3333f);
        [SerializeField] Utility.ScaledFloat speed = new Utility.ScaledFloat(0.6667f, 1f);
        [SerializeField] Utility.ScaledFloat crackSpeed = new Utility.ScaledFloat(1f, 2f, 2f);
        [SerializeField] Utility.ScaledFloat charAnimSpeed = new Utility.ScaledFloat(1f, 2f, 2f);
        [SerializeField] Utility.ScaledFloat snowAnimSpeed = new Utility.ScaledFloat(1f, 2f, 2f);


        bool isJumping = false;
        CrackStates crackState;
        float nextCrackStartTime;

        /// <summary>
        /// Runs from 0 at crackStartX to 1 at crackEndX.
        /// </summary>
        float crackProgress;
        Vector3 crackLocalPos;

        bool characterIsCollidable;

        protected override void InitGame()
        {
            base.InitGame();

            preGameTimeScaled.UpdateScaling(GameStateManager.Instance.Difficulty);
            speed.UpdateScaling(GameStateManager.Instance.Difficulty);
            crackSpeed.UpdateScaling(GameStateManager.Instance.Difficulty);
            charAnimSpeed.UpdateScaling(GameStateManager.Instance.Difficulty);
            snowAnimSpeed.UpdateScaling(GameStateManager.Instance.Difficulty);
            // The pre-game delay is difficulty-scaled as well.
            PreGameTime = preGameTimeScaled.CurrentVal;
            charAnim.speed = charAnimSpeed.CurrentVal;
            snowAnim.speed = snowAnimSpeed.CurrentVal;

            this.isJumping = false;
            this.characterIsCollidable = true;

            // Copies the pivot's y and z, which UpdateCrack reuses each time it places the crack.
            crackLocalPos = crackPivot.localPosition;
            crackLocalPos.x = crackStartX;
            crackPivot.localPosition = crackLocalPos;
        }

        protected override void OnPreGameDelay()
        {
            base.OnPreGameDelay();

            AudioController.Play("IceSkating_Skate_Loop");
        }

        protected override void StartGame()
        {
            base.StartGame();

            ResetCrackState();
        }

        protected override void OnPostGameDelay(bool success)
        {
            base.OnPostGameDelay(success);

            AudioController.Stop("IceSkating_Skate_Loop");
        }

        void ResetCrackState()
        {
            crackState = CrackStates.Offscreen;
            if (miniGameTimeRemaining > 1.5f) // Give the player time to react before stoping crack spawns
            {
                nextCrackStartTime = Time.time + UnityEngine.Random.Range(0f, 1f);
            } else
            {
                // MaxValue keeps the state Offscreen, so no further cracks come this round.
                nextCrackStartTime = float.MaxValue;
            }
        }

        public override void UpdateGamePlay()
        {
            base.UpdateGamePlay();

            UpdateCharacter();
            UpdateCrack();
        }

        private void UpdateCharacter()
        {
            // jump
            if (!isJumping && Input.GetMouseButtonDown(0) && !ExtensionMethods.IsOverUI())
            {
                // The isJumping guard ignores taps until OnCharacterJumpLanded clears it. The
                // skate loop is silenced for the airborne part.
                charAnim.SetTrigger("Jump");
                isJumping = true;

                AudioController.Stop("IceSkating_Skate_Loop");
            }
        }

        private void UpdateCrack()
        {
            // Handled starting a new crack
            if (crackState == CrackStates.Offscreen)
            {
                if (Time.time > nextCrackStartTime)
                {
                    this.crackProgress = 0f;
                    this.crackState = CrackStates.ComingOnScreen;
                }
            }
            // Handle traveling a crack that's on screen
            else
            {
                // At crackSpeed 2 a crack crosses in 0.5 s. With the default x values the window
                // spans progress 8/12 to 10/12, about 0.083 s of exposure.
                crackProgress += crackSpeed.CurrentVal * Time.deltaTime;

                // Unclamped, so the last frame may land slightly past crackEndX instead of
                // snapping to it.
                crackLocalPos.x = Mathf.LerpUnclamped(crackStartX, crackEndX, crackProgress);
                crackAnim.transform.localPosition = crackLocalPos;

                // The reset comes before the hit test, but by then x is past the window, so it
                // cannot cause a hit.
                if (crackProgress > 1f)
                {
                    ResetCrackState();
                }

                // Collidability comes only from the altitude callbacks, not from isJumping. A jump
                // protects only after its high point has been reached and before the low point.
                if (characterIsCollidable && crackLocalPos.x < crackCollideStartX && crackLocalPos.x > crackCollideEndX)
                {
                    crackAnim.SetTrigger("Fail");
                    charAnim.SetTrigger("Fail");
                    snowAnim.speed = 0f;
                    GameFailed();
                }
            }
        }

        protected override bool TimeUpWasGameWon()
        {
            return true;
        }

        public override int GetScore()
        {
            return bIsVictory ? GetDefaultScore() : 0;
        }

        #region Callbacks

        /// <summary>
        /// Ends the jump so the next tap can start another, and resumes the skate loop stopped at
        /// take-off.
        /// </summary>
        public void OnCharacterJumpLanded()
        {
            isJumping = false;
            AudioController.Play("IceSkating_Skate_Loop");
        }

        public void OnCharacterAltitudeHigh()
        {
            characterIsCollidable = false;
        }

        public void OnCharacterAltitudeLow()
        {
            characterIsCollidable = true;
        }

        #endregion Callbacks
    }
}
