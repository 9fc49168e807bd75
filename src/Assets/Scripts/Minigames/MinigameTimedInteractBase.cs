using UnityEngine;
using UnityEngine.UI;
using BELMEZA.Utility;

namespace BELMEZA.Minigame
{
    public abstract class MinigameTimedInteractBase : MiniGame
    {
        [SerializeField]
        private ScaledFloat barTime;

        [SerializeField]
        private ScaledFloat innerBarTime;

        [SerializeField]
        private ScaledFloat numBarCounts;

        [SerializeField]
        private Slider progressBar;
        
        [SerializeField]
        private Image innerBarImage;

        [SerializeField]
        private GestureTypes interactType;

        private float currentBarTime;
        private bool movingUp = true;

        protected override void InitGame()
        {
            base.InitGame();

            barTime.UpdateScaling(GameStateManager.Instance.Difficulty);
            innerBarTime.UpdateScaling(GameStateManager.Instance.Difficulty);
            numBarCounts.UpdateScaling(GameStateManager.Instance.Difficulty);

            // Make the center bar the correct size.
            innerBarImage.rectTransform.localScale = new Vector2(innerBarImage.rectTransform.localScale.x * innerBarTime.CurrentVal / barTime.CurrentVal, 1f);

            // Each sweep up or down takes barTime, so numBarCounts counts full back-and-forth
            // cycles. Example: barTime 1.5 and counts 2.3 give floor(4.6) = 4 sweeps, which is 6
            // seconds.
            TotalGameTime.fromVal = TotalGameTime.toVal = barTime.CurrentVal * Mathf.Floor(numBarCounts.CurrentVal * 2f);
        }

        protected override void StartGame()
        {
            base.StartGame();
            currentBarTime = 0f;
        }

        public override void UpdateGamePlay()
        {
            base.UpdateGamePlay();

            // Update the position of the bar
            UpdateBar();

            // Check for the interact gesture
            if (TouchGestures.instance.UpdateGestures() == interactType)
            {
                // A single recognized gesture decides the outcome in subclasses such as the vault
                // game.
                this.OnTouchBar();
            }
        }

        /// <summary>
        /// Returns true if the bar is in the center of the bar's cycle based on scaling bar time and innerBarTime.
        /// </summary>
        protected bool IsBarInCenter()
        {
            // Open window of width innerBarTime centred at half of barTime. Example: bar 2 and
            // inner 0.5 give a window of (0.75, 1.25).
            return currentBarTime > (barTime.CurrentVal / 2f) - (innerBarTime.CurrentVal / 2f) && currentBarTime < (barTime.CurrentVal / 2f) + (innerBarTime.CurrentVal / 2f);
        }

        /// <summary>
        /// Moves the bar around the cycle. Updates position based on current time out of the max cycle time.
        /// </summary>
        private void UpdateBar()
        {
            if (movingUp)
            {
                currentBarTime += Time.deltaTime;
                // The time can overshoot by up to one frame's delta before reversing. Slider
                // clamps the displayed value.
                if (currentBarTime >= barTime.CurrentVal)
                    movingUp = false;
            }
            else
            {
                currentBarTime -= Time.deltaTime;
                if (currentBarTime <= 0f)
                    movingUp = true;
            }
            progressBar.value = currentBarTime / barTime.CurrentVal;
        }

        /// <summary>
        /// An abstract function to be implemented by each Mini-Game of this type.
        /// Called when touch recognises the desired touch type
        /// </summary>
        protected abstract void OnTouchBar();
    }
}
