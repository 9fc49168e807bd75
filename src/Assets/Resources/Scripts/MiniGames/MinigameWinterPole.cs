/*
 * Any click not over UI during play loses, and lasting until time up wins the default score. The
 * outro sets the character's Success or Failed trigger.
 */
using UnityEngine;

namespace BELMEZA.Minigame {
    public class MinigameWinterPole : MiniGame {
        [SerializeField] private Animator characterAnim;

        public override void UpdateGamePlay() {
            base.UpdateGamePlay();

            if(Input.GetMouseButtonDown(0) && !ExtensionMethods.IsOverUI()) {
                GameFailed();
            }
        }

        protected override void ShowOutroVictory() {
            characterAnim.SetTrigger("Success");
        }

        protected override void ShowOutroDefeat() {
            characterAnim.SetTrigger("Failed");
        }

        protected override bool TimeUpWasGameWon() {
            return true;
        }

        public override int GetScore() {
            return bIsVictory ? GetDefaultScore() : 0;
        }
    }
}
