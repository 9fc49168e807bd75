/*
 * Counts taps paced by an animation: a tap while canStep is true plays Success and advances a
 * step, and six steps win. A tap before StepFinished has re-enabled stepping plays Fail and calls
 * GameFailed.
 */
using UnityEngine;

namespace BELMEZA.Minigame
{
    public class MinigameWaterPool : MiniGame
    {
        [SerializeField]
        private Animator characterAnim;

        public bool canStep { get; private set; }

        public int numSteps { get; private set; }

        public int currentStep { get; private set; }

        protected override void InitGame()
        {
            base.InitGame();
            canStep = true;
            numSteps = 6;
            currentStep = 0;
        }

        public override void UpdateGamePlay()
        {
            base.UpdateGamePlay();
            if (Input.GetMouseButtonDown(0) && !ExtensionMethods.IsOverUI())
            {
                if (canStep)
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
                    characterAnim.SetTrigger("Fail");
                    GameFailed();
                }
                // This is cleared after every tap, so StepFinished must run before the next tap or
                // that tap fails.
                canStep = false;
            }
        }

        public void StepFinished()
        {
            canStep = true;
        }

        /// <summary>
        /// Both outros only fire the character's Success or Fail trigger, without calling the base
        /// outro.
        /// </summary>
        protected override void ShowOutroVictory()
        {
            characterAnim.SetTrigger("Success");
        }

        protected override void ShowOutroDefeat()
        {
            characterAnim.SetTrigger("Fail");
        }
    }
}
