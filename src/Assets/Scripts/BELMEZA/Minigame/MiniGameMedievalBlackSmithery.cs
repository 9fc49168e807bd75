/*
 * Runs a steadiness game in which the device's y acceleration must stay near the value it had when
 * play started. Each frame, the absolute drift from that baseline picks one of three wobble
 * levels. The level sets the animator's Wobble integer and keeps only the matching looping sound
 * playing. A drift beyond maxWobble fails the game, both endings stop all three loops, and
 * reaching the time limit counts as a win.
 */
using UnityEngine;

namespace BELMEZA.Minigame
{
    public class MiniGameMedievalBlackSmithery : MiniGame
    {
        [Header("Blacksmithery")]
        [SerializeField]
        private Animator characterAnim;

        [SerializeField]
        private Utility.ScaledFloat maxWobble;

        private float currentWobble;
        /// <summary>
        /// Baseline y acceleration, captured in StartGame so the pose held when play begins counts
        /// as zero wobble.
        /// </summary>
        private float initialAccel;

        private enum WobbleState
        {
            State1,
            State2,
            State3
        };

        /// <summary>
        /// Its integer value 0, 1 or 2 is what the animator receives.
        /// </summary>
        WobbleState wobbleState;

        protected override void InitGame()
        {
            base.InitGame();

            wobbleState = WobbleState.State1;
            maxWobble.UpdateScaling(GameStateManager.Instance.Difficulty);
        }

        protected override void StartGame()
        {
            base.StartGame();

            initialAccel = Input.acceleration.y;
        }

        public override void UpdateGamePlay()
        {
            base.UpdateGamePlay();

            currentWobble = Mathf.Abs(initialAccel - Input.acceleration.y);
            // Bands by quarters of maxWobble. With 0.4, a drift under 0.1 is low, from 0.1 up to
            // 0.25 (2.5 quarters) is medium, anything higher is high, and above 0.4 fails. A drift
            // exactly at one quarter passes neither strict test and is treated as high.
            if (currentWobble < maxWobble.CurrentVal / 4.0f)
            {
                wobbleState = WobbleState.State1;
                // Checking first keeps the loop from restarting every frame while the level holds.
                if (!AudioController.IsPlaying("BlindBlacksmithery_SFX_Gameplay_Nervous Bones_LOOP_1Low"))
                {
                    AudioController.Play("BlindBlacksmithery_SFX_Gameplay_Nervous Bones_LOOP_1Low");
                }
                AudioController.Stop("BlindBlacksmithery_SFX_Gameplay_Nervous Bones_LOOP_2Medium");
                AudioController.Stop("BlindBlacksmithery_SFX_Gameplay_Nervous Bones_LOOP_3High");
            }
            else if (currentWobble > maxWobble.CurrentVal / 4.0f && currentWobble < (maxWobble.CurrentVal / 4.0f) * 2.5f)
            {
                wobbleState = WobbleState.State2;
                if (!AudioController.IsPlaying("BlindBlacksmithery_SFX_Gameplay_Nervous Bones_LOOP_2Medium"))
                {
                    AudioController.Play("BlindBlacksmithery_SFX_Gameplay_Nervous Bones_LOOP_2Medium");
                }
                AudioController.Stop("BlindBlacksmithery_SFX_Gameplay_Nervous Bones_LOOP_1Low");
                AudioController.Stop("BlindBlacksmithery_SFX_Gameplay_Nervous Bones_LOOP_3High");
            }
            else
            {
                wobbleState = WobbleState.State3;
                if (!AudioController.IsPlaying("BlindBlacksmithery_SFX_Gameplay_Nervous Bones_LOOP_3High"))
                {
                    AudioController.Play("BlindBlacksmithery_SFX_Gameplay_Nervous Bones_LOOP_3High");
                }
                AudioController.Stop("BlindBlacksmithery_SFX_Gameplay_Nervous Bones_LOOP_1Low");
                AudioController.Stop("BlindBlacksmithery_SFX_Gameplay_Nervous Bones_LOOP_2Medium");
            }

            characterAnim.SetInteger("Wobble", (int)wobbleState);

            // Checked after the level is set, so the failing frame still updates the animator and
            // sound.
            if (currentWobble > maxWobble.CurrentVal)
            {
                GameFailed();
            }
        }

        protected override void GameSucceeded()
        {
            base.GameSucceeded();
            // The loops are stopped after the base handling so none keeps playing into the outro.
            AudioController.Stop("BlindBlacksmithery_SFX_Gameplay_Nervous Bones_LOOP_1Low");
            AudioController.Stop("BlindBlacksmithery_SFX_Gameplay_Nervous Bones_LOOP_2Medium");
            AudioController.Stop("BlindBlacksmithery_SFX_Gameplay_Nervous Bones_LOOP_3High");
        }

        protected override void GameFailed()
        {
            base.GameFailed();
            AudioController.Stop("BlindBlacksmithery_SFX_Gameplay_Nervous Bones_LOOP_1Low");
            AudioController.Stop("BlindBlacksmithery_SFX_Gameplay_Nervous Bones_LOOP_2Medium");
            AudioController.Stop("BlindBlacksmithery_SFX_Gameplay_Nervous Bones_LOOP_3High");
        }


        protected override bool TimeUpWasGameWon()
        {
            return true;
        }

        public override int GetScore()
        {
            return bIsVictory ? GetDefaultScore() : 0;
        }
    }
}
