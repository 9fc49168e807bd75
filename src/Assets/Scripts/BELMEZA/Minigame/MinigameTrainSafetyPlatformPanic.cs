/*
 * Counts bar touches made while IsBarInCenter is true; each plays the success animation and
 * advances a step, and five such touches win. Any touch outside the centre fails the game
 * immediately.
 */
using UnityEngine;

namespace BELMEZA.Minigame
{
    public class MinigameTrainSafetyPlatformPanic : MinigameTimedInteractBase
    {
        [SerializeField]
        private Animator characterAnim;

        public int numSteps { get; private set; }

        public int currentStep { get; private set; }

        protected override void InitGame()
        {
            base.InitGame();
            numSteps = 5;
            currentStep = 0;
        }

        protected override void OnTouchBar()
        {
            if (IsBarInCenter())
            {
                characterAnim.SetTrigger("Success");
                currentStep++;

                if (currentStep == numSteps)
                {
                    GameSucceeded();
                }
            }
            else
            {
                GameFailed();
            }
        }
    }
}
