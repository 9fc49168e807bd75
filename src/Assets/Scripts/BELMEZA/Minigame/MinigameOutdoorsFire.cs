/*
 * Turns one-finger twist gestures into fire-making progress. Each gameplay frame reads
 * TouchGestures, poses the character from the clamped turn angle and adds the absolute turn delta
 * as progress. Friction then drains progress, and the result is shown on a slider and as a growing
 * number of smoke objects. The game succeeds when progress reaches the scaled goal; timeout loses.
 */
using UnityEngine;
using BELMEZA.Utility;
using UnityEngine.UI;

namespace BELMEZA.Minigame {
    /// <summary>
    /// Spin + rub the places where your finger makes contact, only needs one finger to work.
    /// </summary>
    public class MinigameOutdoorsFire : MiniGame {

        [SerializeField] private float maxRotation;
        [SerializeField] private Animator characterAnim;
        [SerializeField] private ScaledFloat progressGoal, friction;
        [SerializeField] private GameObject[] smoke;
        [SerializeField] private Slider progressSlider;

        private float currentRotation;
        private float currentProgress;

        protected override void InitGame() {
            base.InitGame();

            progressGoal.UpdateScaling(GameStateManager.Instance.Difficulty);
            friction.UpdateScaling(GameStateManager.Instance.Difficulty);
        }

        protected override void StartGame() {
            base.StartGame();
            characterAnim.enabled = true;
        }

        public override void UpdateGamePlay() {
            base.UpdateGamePlay();

            // Calculate runs first so that TurnAngle and TurnDelta below come from it.
            TouchGestures.instance.Calculate();
            currentRotation = TouchGestures.instance.TurnAngle;
            currentRotation = Mathf.Clamp(currentRotation, -maxRotation, maxRotation);

            float cachedProg = currentProgress;
            currentProgress += Mathf.Abs(TouchGestures.instance.TurnDelta);
            // The rub sound starts only when this frame added progress and the sound isn't already
            // playing, so it does not restart every frame.
            if(currentProgress > cachedProg && !AudioController.IsPlaying("Fire_Rub")) {
                AudioController.Play("Fire_Rub");
            }

            // The angle maps to reversed clip time: -maxRotation gives 0.99, 0 gives 0.495 and
            // +maxRotation gives 0. The 0.99 factor keeps normalized time below 1.
            float progress = (1f - Mathf.InverseLerp(-maxRotation, maxRotation, currentRotation)) * 0.99f;
            characterAnim.Play("Idle", 0, progress);

            //remove friction
            currentProgress = Mathf.Max(currentProgress - (friction.CurrentVal * Time.deltaTime), 0f);
            progressSlider.value = currentProgress / progressGoal.CurrentVal;

            ShowSmoke();

            // The goal is tested after friction, so a frame's turning must outpace that frame's
            // drain.
            if(currentProgress / progressGoal.CurrentVal >= 1f) {
                GameSucceeded();
            }
        }

        void ShowSmoke() {
            // Scaling by length + 3 turns every smoke object on before the goal is reached. With 4
            // objects at half the goal, floor(0.5 * 7) = 3 are shown, and all 4 are shown from 4/7
            // of the goal.
            int on = Mathf.FloorToInt(currentProgress / progressGoal.CurrentVal * (smoke.Length + 3));
            for(int i = 0; i < smoke.Length; ++i) {
                if(i < on) {
                    smoke[i].SetActive(true);
                } else {
                    smoke[i].SetActive(false);
                }
            }
        }

        protected override bool TimeUpWasGameWon() {
            return false;
        }
    }
}
