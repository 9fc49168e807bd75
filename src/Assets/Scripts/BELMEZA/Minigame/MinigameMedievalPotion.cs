/*
 * Fills a progress bar by turning a rotatable circle. Positive rotation reported through
 * OnRotatedDelegate adds progress, friction drains it every gameplay frame, and the game is won
 * when progress reaches the difficulty-scaled requirement. Timeout loses.
 */
using UnityEngine;
using UnityEngine.UI;
using BELMEZA.Utility;

namespace BELMEZA.Minigame {
    public class MinigameMedievalPotion : MiniGame {

        [Header("Potion Minigame")]
        [SerializeField] protected RotatableCircle rotator;
        [SerializeField] private ScaledFloat progressReqirement, friction;

        [SerializeField]
        private Slider progressSlider;

        private float progress;

        protected override void InitGame() {
            base.InitGame();
            friction.UpdateScaling(GameStateManager.Instance.Difficulty);
            progressReqirement.UpdateScaling(GameStateManager.Instance.Difficulty);
            rotator.OnRotatedDelegate += OnRotated;
        }

        public override void UpdateGamePlay() {
            base.UpdateGamePlay();

            //remove friction
            progress -= friction.CurrentVal * Time.deltaTime;
            // Clamping keeps progress between zero and the requirement, so the slider stays in 0
            // to 1 and extra turning cannot bank beyond the goal.
            progress = Mathf.Clamp(progress, 0f, progressReqirement.CurrentVal);
            progressSlider.value = progress / progressReqirement.CurrentVal;

            if(progress >= progressReqirement.CurrentVal) {
                GameSucceeded();
            }
        }

        protected override bool TimeUpWasGameWon() {
            return false;
        }

        void OnRotated(float amount) {
            // Only positive amounts count. A full 360 degree turn adds 1, so a 90 degree turn adds
            // 0.25.
            if(amount > 0)
                progress += amount / 360;
        }

    }
}
