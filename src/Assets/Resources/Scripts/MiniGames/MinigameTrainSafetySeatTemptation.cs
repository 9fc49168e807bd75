/*
 * Any click not over UI during play loses, and reaching time up wins with the default score.
 */
using UnityEngine;

namespace BELMEZA.Minigame {
    public class MinigameTrainSafetySeatTemptation : MiniGame {
        [SerializeField] private Animator grannyAnimator;

        protected override void StartGame() {
            base.StartGame();

            //adjust animations speed to match up with game time
            float animLength = grannyAnimator.GetCurrentAnimatorStateInfo(0).length;
            // Scales playback so the clip lasts the whole game: a 4 s clip in an 8 s game plays at
            // speed 0.5.
            grannyAnimator.speed = animLength / GetGameTime();
        }

        public override void UpdateGamePlay() {
            base.UpdateGamePlay();

            if(Input.GetMouseButtonDown(0) && !ExtensionMethods.IsOverUI()) {
                GameFailed();
            }
        }

        protected override bool TimeUpWasGameWon() {
            return true;
        }

        public override int GetScore() {
            return bIsVictory ? GetDefaultScore() : 0;
        }
    }
}
