using UnityEngine;

namespace BELMEZA.Minigame {
    public class MinigameOutdoorsChopping : MinigameTimedInteractBase {
        [Header("Minigame Jousting")]
        [SerializeField] Animator minigameAnimator;

        /// <summary>
        /// A single touch decides the outcome: centered wins, anything else loses.
        /// </summary>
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
