/*
 * Handles a touch on the shared timed bar: the touch wins only while the bar is centred and loses
 * at once otherwise. Each outro sets the matching Success or Fail bool on the minigame animator.
 */
using UnityEngine;

namespace BELMEZA.Minigame {
    public class MinigameMedievalJousting : MinigameTimedInteractBase {
        [Header("Minigame Jousting")]
        [SerializeField] Animator minigameAnimator;

        protected override void ShowOutroVictory() {
            base.ShowOutroVictory();
            minigameAnimator.SetBool("Success", true);
        }

        protected override void ShowOutroDefeat() {
            base.ShowOutroDefeat();
            minigameAnimator.SetBool("Fail", true);
        }

        protected override void OnTouchBar() {
            //Lose immediately if the player touches when the bar is not in the center
            if(IsBarInCenter()) {
                GameSucceeded();
            } else {
                GameFailed();
            }
        }
    }
}
