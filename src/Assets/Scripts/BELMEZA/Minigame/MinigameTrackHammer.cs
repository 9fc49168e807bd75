/*
 * Reuses the potion turning game, with the rotator stuck until the character's intro animation
 * calls IntroAnimOver, which allows counter-clockwise turning and ends the intro. Defeat only sets
 * a flag; the swap to the fail animation happens when the character animation later calls
 * TransitionToFail.
 */
using BELMEZA.Utility;
using UnityEngine;

namespace BELMEZA.Minigame {

    public class MinigameTrackHammer : MinigameMedievalPotion {

        [SerializeField] private Animator character;

        bool transitionToFail;

        protected override void InitGame() {
            base.InitGame();

            rotator.RotationDir = RotatableCircle.RotateDirection.Stuck;
        }

        /// <summary>
        /// Left empty so the base intro is not shown.
        /// </summary>
        protected override void ShowIntro() {
            //don't play the intro
        }

        public void IntroAnimOver() {
            rotator.RotationDir = RotatableCircle.RotateDirection.CCW;
            SetIntroOver();
        }
        
        protected override void ShowOutroDefeat() {
            transitionToFail = true;
        }

        /// <summary>
        /// Called by the character animation after it does the yeti growl
        /// </summary>
        public void TransitionToFail() {
            if(transitionToFail) {
                failAnims[0].gameObject.SetActive(true);
                // Updating with zero time applies the fail animator's first pose immediately,
                // before the character is hidden.
                failAnims[0].GetComponent<Animator>().Update(0f);
                character.gameObject.SetActive(false);
                BindUpNotifies();
            }
        }

    }
}
