/*
 * Runs a tap-to-balance minigame. Clicks push a meter up, friction scaled by Difficulty drains it
 * every frame, and the slider shows currentTap divided by totalPower. Reaching 1 wins, reaching 0
 * loses, and at time up the meter must be at least half full.
 */
using BELMEZA.Utility;
using UnityEngine;
using UnityEngine.UI;

namespace BELMEZA.Minigame {
    public class MinigameWinterPenguin : MiniGame {
        [SerializeField] private ScaledFloat tapFriction;
        [SerializeField] private Slider slider;
        [SerializeField] private float tapPower = 18f;
        [SerializeField] private float totalPower = 386f;

        /// <summary>
        /// The defaults start at 193 / 386 = 0.5, so with no drain 11 clicks (193 / 18 ≈ 10.7)
        /// reach the top.
        /// </summary>
        private float currentTap = 193f;

        /// <summary>
        /// The empty override suppresses the base intro.
        /// </summary>
        protected override void ShowIntro() { }

        protected override void InitGame() {
            base.InitGame();
            tapFriction.UpdateScaling(GameStateManager.Instance.Difficulty);
        }

        public override void UpdateGamePlay() {
            base.UpdateGamePlay();

            if(Input.GetMouseButtonDown(0) && !ExtensionMethods.IsOverUI()) {
                currentTap += tapPower;
            }

            currentTap -= tapFriction.CurrentVal * Time.deltaTime;
            float value = (currentTap / totalPower);
            slider.value = value;

            if(value >= 1.0f) {
                GameSucceeded();
            }

            if(value <= 0.0f) {
                GameFailed();
            }
        }

        protected override bool TimeUpWasGameWon() {
            return (currentTap / totalPower) >= 0.5f;
        }

        public override int GetScore() {
            if(bIsVictory) {
                float multiplier = 1f + GetTimeRemainingRatio();
                return Mathf.RoundToInt(GetDefaultScore() * multiplier);
            }
            return 0;
        }
    }
}
