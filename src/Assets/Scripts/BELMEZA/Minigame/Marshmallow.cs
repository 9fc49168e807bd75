/*
 * Animates a spinning marshmallow whose colours and animation follow the current minigame's
 * progress. Each update eases the actual spin speed toward a target and rotates the spinning part.
 * It then maps the elapsed fraction of the game onto the colour gradients and scrubs the
 * "Marshmallow" animation to that fraction. The animator is enabled when the game starts and
 * switched to its fail state on failure.
 */
using UnityEngine;
using BELMEZA.Minigame;

namespace BELMEZA.Minigame
{
    public class Marshmallow : MinigameEventListener
    {
        [SerializeField]
        private Animator animator;
        [SerializeField]
        private float targetSpinSpeed;
        [SerializeField]
        private Transform rotatingBit;
        [SerializeField]
        private SVGImporter.SVGRenderer baseRenderer = null;
        [SerializeField]
        private SVGImporter.SVGRenderer holeRenderer = null;
        [SerializeField]
        private SVGImporter.SVGRenderer bottomRenderer = null;
        [SerializeField]
        private SVGImporter.SVGRenderer holeShadowRenderer = null;

        [SerializeField]
        private Gradient baseColour;
        [SerializeField]
        private Gradient holeColour;
        [SerializeField]
        private Gradient holeShadowColour;


        private float spinSpeed;

        [SerializeField]
        private float spinLerpSpeed = 0.01f;

        /// <summary>
        /// Reads and writes the target speed only; the visible spin catches up gradually in
        /// MinigameUpdate.
        /// </summary>
        public float SpinSpeed
        {
            get
            {
                return targetSpinSpeed;
            }
            set
            {
                targetSpinSpeed = value;
            }
        }

        private void MinigameStarted()
        {
            animator.enabled = true;
        }

        void MinigameUpdate()
        {
            // Each update closes a fixed fraction of the gap. With spinLerpSpeed 0.01, a current
            // speed of 0 and a target of 100, the first update gives 1 and the next gives 1.99.
            spinSpeed = Mathf.Lerp(spinSpeed, targetSpinSpeed, spinLerpSpeed);
            rotatingBit.rotation *= Quaternion.Euler(0, 0, spinSpeed * Time.deltaTime);

            MiniGame minigame = MinigameManager.Instance.currentMinigame;
            // This is the fraction of the game elapsed. For example, 15 s into a 30 s game gives
            // 0.5 for both the gradients and the animation's normalized time.
            float time = minigame.TimeSinceGameStarted / minigame.GetGameTime();

            holeShadowRenderer.color = holeShadowColour.Evaluate(time);
            baseRenderer.color = baseColour.Evaluate(time);
            bottomRenderer.color = baseColour.Evaluate(time);
            holeRenderer.color = holeColour.Evaluate(time);

            animator.Play("Marshmallow", 0, time);
        }

        private void MinigameFailed()
        {
            animator.SetBool("Fail", true);
        }

        public override System.Action GetMinigameUpdate()
        {
            return MinigameUpdate;
        }

        public override System.Action GetMinigameFailed()
        {
            return MinigameFailed;
        }

        public override System.Action GetMinigameStarted()
        {
            return MinigameStarted;
        }
    }
}
