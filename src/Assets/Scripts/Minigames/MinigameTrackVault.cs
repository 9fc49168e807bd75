/*
 * Timed-bar vault. A touch while the bar is inside the center window succeeds, and any other touch
 * fails. At init the goal is pushed 16 units right. During the outro it slides back at
 * goalMoveSpeed, and when it passes its original x it snaps there and fires the character's
 * Success or Fail trigger.
 */
using UnityEngine;

namespace BELMEZA.Minigame
{
    public class MinigameTrackVault : MinigameTimedInteractBase
    {
        [SerializeField]
        private Transform goal;

        [SerializeField]
        private Animator character;

        private float goalFinalX;
        private float goalMoveSpeed = 8f;

        protected override void InitGame()
        {
            base.InitGame();

            goalFinalX = goal.position.x;
            goal.position += Vector3.right * 16f;
        }

        public override void OutroUpdate()
        {
            base.OutroUpdate();

            if (goal.position.x > goalFinalX)
            {
                goal.position -= Vector3.right * goalMoveSpeed * Time.deltaTime;
                // The trigger fires only on the frame the goal overshoots, since later frames fail
                // the outer check.
                if (goal.position.x < goalFinalX)
                {
                    goal.position = new Vector3(goalFinalX, goal.position.y, goal.position.z);
                    if (bIsVictory)
                    {
                        character.SetTrigger("Success");
                    }
                    else
                    {
                        character.SetTrigger("Fail");
                    }
                }
            }
        }

        public void CharacterFinishedCycle()
        {
        }

        protected override void ShowOutroDefeat()
        {
            // Both outcomes play the same swipe sound.
            AudioController.Play("Vault_Swipe");
        }

        protected override void ShowOutroVictory()
        {
            AudioController.Play("Vault_Swipe");
        }

        protected override void OnTouchBar()
        {
            if (IsBarInCenter())
            {
                GameSucceeded();
            }
            else
            {
                GameFailed();
            }
        }
    }
}
