/*
 * Runs a minigame where the player closes a number of shutters set by difficulty. ShuttableClosed
 * counts each close, UpdateGamePlay wins once the counter reaches zero, and time up loses.
 */
using BELMEZA.Utility;
using System.Collections.Generic;
using UnityEngine;

namespace BELMEZA.Minigame {
    public class MinigameWinterAvalanche : MiniGame {
        [SerializeField] private List<TouchableObject> shuttables;

        private int numToShutLeft;

        protected override void InitGame() {
            base.InitGame();

            numToShutLeft = (int)Mathf.Clamp(2 + GameStateManager.Instance.Difficulty, 2, shuttables.Count);

            // Example: with 5 shuttables and Difficulty 1, the count is 3, so 2 random shuttables
            // are pulled from the list and force-interacted, and the counter rises to 5.
            int numToPreForceShut = shuttables.Count - numToShutLeft;
            for(int i = 0; i < numToPreForceShut; i++) {
                shuttables.RemoveRandomInList().ForceInteract();
                numToShutLeft++;
            }
        }

        protected override void OnPreGameDelay() {
            base.OnPreGameDelay();

            //raise the shades
            for(int i = 0; i < shuttables.Count; i++) {
                // Only the shuttables still in the list, the ones not pre-shut, get the Open
                // trigger.
                shuttables[i].GetComponent<Animator>().SetTrigger("Open");
            }
        }

        public override void UpdateGamePlay() {
            base.UpdateGamePlay();

            if(numToShutLeft <= 0) {
                GameSucceeded();
            }
        }

        public void ShuttableClosed() {
            numToShutLeft--;
        }

        protected override bool TimeUpWasGameWon() {
            return false;
        }
    }
}
