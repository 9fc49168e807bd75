/*
 * Runs a minigame in which a number of randomly chosen limbs, scaled by SafetyDifficulty, must
 * each be touched before time runs out. InitGame picks the limbs and hides every limb. DoorsClosed
 * then shows only the picked ones, and each LimbTouched call counts toward success. limbsActive
 * holds the picked indices and is shared by all three methods, so InitGame must run before the
 * other two.
 */
using BELMEZA.Utility;
using System.Collections.Generic;
using UnityEngine;

namespace BELMEZA.Minigame {
    public class MiniGameTrainForcing : MiniGame {
        [Header("Forcing - Hierarchy")]
        [SerializeField] private GameObject[] limbs;
        [SerializeField] private Animator characterAnim;

        private float gameTime;
        private int numLimbsMoved;
        private List<int> limbsActive;

        protected override void InitGame() {
            base.InitGame();
            //How many limbs should be moved according to difficulty
            ScaledFloat numMove = new ScaledFloat(1, 3, 3);
            numMove.UpdateScaling(GameStateManager.Instance.SafetyDifficulty);

            //select which limbs need to be moved
            List<int> limbsActiveTemp = new List<int>();
            for (int i = 0; i < limbs.Length; i++) {
                limbsActiveTemp.Add(i);
            }
            limbsActive = new List<int>();
            // Draws indices from the pool of all limb indices. The Count check ends the loop early
            // when the difficulty asks for more limbs than exist.
            for (int i = 0; i < numMove.CurrentVal && limbsActiveTemp.Count > 0; i++) {
                limbsActive.Add(limbsActiveTemp.RemoveRandomInList());
            }

            //deactivate all
            for (int i = 0; i < limbs.Length; i++) {
                limbs[i].gameObject.SetActive(false);
            }
            
            TotalGameTime.UpdateScaling(GameStateManager.Instance.SafetyDifficulty);
            gameTime = TotalGameTime.CurrentVal;
        }

        public override float GetGameTime() {
            return gameTime;
        }

        public void DoorsClosed() {
            //start the game, activate limbs
            for (int i = 0; i < limbsActive.Count; i++) {
                limbs[limbsActive[i]].gameObject.SetActive(true);
            }
        }

        public void LimbTouched() {
            numLimbsMoved++;

            // The check is an equality, so success fires once, on the touch that matches the
            // number of picked limbs.
            if(numLimbsMoved == limbsActive.Count) {
                GameSucceeded();
            }
        }

        protected override void GameSucceeded() {
            base.GameSucceeded();
            characterAnim.SetTrigger("Success");
            AudioController.Play("Force_TrainAway");
        }

        protected override void GameFailed() {
            base.GameFailed();
            characterAnim.SetTrigger("Fail");
            AudioController.Play("Force_TrainAway");
        }
    }
}
