/*
 * Runs a balance game in which a bar sweeps back and forth between edges set by the indicator's
 * SafeWidth while the player steers an indicator with the device's x tilt. Each frame moves the
 * bar and pushes both values to the MarshmallowIndicator. The game fails as soon as the indicator
 * reports it is outside the yellow zone, and reaching the time limit wins.
 */
using UnityEngine;

namespace BELMEZA.Minigame
{
    public class MinigameOutdoorsMarshmallow : MiniGame
    {
        [SerializeField]
        private Marshmallow marshmallow;

        [SerializeField]
        private MarshmallowIndicator indicator;
        [SerializeField]
        private Utility.ScaledFloat barMoveSpeed;

        private float startTilt;
        /// <summary>
        /// Tilt value in 0 to 1, starting centred at 0.5.
        /// </summary>
        private float currentTilt = 0.5f;

        private float targetBarValue = 0.5f;
        private float currentBarValue = 0.5f;
        private int barDirection = 1;

        #region Overrides

        protected override void InitGame()
        {
            base.InitGame();

            // Baseline captured at init, so the device pose at that moment maps to the centre.
            startTilt = Input.acceleration.x;
            barMoveSpeed.UpdateScaling(GameStateManager.Instance.Difficulty);
        }

        public override void UpdateGamePlay()
        {
            base.UpdateGamePlay();

            // Maps tilt change since the start around 0.5 and eases 10% toward it each frame. E.g.
            // start 0.1 and now 0.3 give 0.5 + 0.2 = 0.7; any shift of 0.5 or more saturates at 0
            // or 1.
            currentTilt = Mathf.Lerp(currentTilt, Mathf.Clamp01(0.5f - (startTilt - Input.acceleration.x)), 0.1f);

            MoveBar();
            UpdateUI();

            if (!indicator.IsIndicatorInYellow)
            {
                GameFailed();
            }
        }

        private void MoveBar()
        {
            currentBarValue += barDirection * barMoveSpeed.CurrentVal * Time.deltaTime;

            // The bar starts at its 0.5 target moving up, so the first frame already passes it and
            // turns it downward. After that it bounces between SafeWidth/2 and 1 − SafeWidth/2
            // (0.1 and 0.9 for a width of 0.2), flipping the marshmallow's spin sign at each turn.
            if (barDirection > 0 && currentBarValue > targetBarValue)
            {
                marshmallow.SpinSpeed = Mathf.Abs(marshmallow.SpinSpeed);

                targetBarValue = indicator.SafeWidth / 2.0f;
                barDirection *= -1;
            }
            else if (barDirection < 0 && currentBarValue < targetBarValue)
            {
                marshmallow.SpinSpeed = -Mathf.Abs(marshmallow.SpinSpeed);

                targetBarValue = 1.0f - indicator.SafeWidth / 2.0f;
                barDirection *= -1;
            }
        }

        private void UpdateUI()
        {
            indicator.SetValue(currentBarValue);
            indicator.SetIndicator(currentTilt);
        }

        protected override bool TimeUpWasGameWon()
        {
            return true;
        }

        public override int GetScore()
        {
            return bIsVictory ? GetDefaultScore() : 0;
        }
        #endregion
    }
}
