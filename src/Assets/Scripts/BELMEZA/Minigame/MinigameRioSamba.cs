/*
 * Sets up a feather minigame. InitFeathers hides random feathers until the difficulty-scaled count
 * remains, then jitters each remaining feather's position and rotation. UpdateGamePlay wins once
 * every remaining feather is complete.
 */
using BELMEZA.Utility;
using System.Collections.Generic;
using UnityEngine;

namespace BELMEZA.Minigame {
    public class MinigameRioSamba : MiniGame {

        [SerializeField] private ScaledFloat numFeathers;
        [SerializeField] private List<SambaFeather> sambaFeathers;

        [SerializeField] float randOffsetX, randOffsetY, randRotation;

        protected override void InitGame() {
            base.InitGame();
            numFeathers.UpdateScaling(GameStateManager.Instance.Difficulty);
            InitFeathers();
        }

        void InitFeathers() {
            // The scaled count is truncated. If it is at or above the list size, this is zero or
            // negative and no feather is removed.
            int feathersToDelete = sambaFeathers.Count - (int)numFeathers.CurrentVal;
            for(int i = 0; i < feathersToDelete; i++) {
                // Hidden feathers also leave the list, so only visible feathers are jittered and
                // checked for completion.
                sambaFeathers.RemoveRandomInList().gameObject.SetActive(false);
            }

            for(int i = 0; i < sambaFeathers.Count; i++) {
                // Each offset is uniform from -range/2 to +range/2; for example, randOffsetX 2
                // gives -1 to 1.
                float offsetX = -(randOffsetX * 0.5f) + Random.Range(0f, randOffsetX);
                float offsetY = -(randOffsetY * 0.5f) + Random.Range(0f, randOffsetY);
                float rotationOffset = -(randRotation * 0.5f) + Random.Range(0f, randRotation);
                sambaFeathers[i].transform.position += new Vector3(offsetX, offsetY, 0);
                sambaFeathers[i].transform.rotation *= Quaternion.Euler(0, 0, rotationOffset);
            }
        }

        public override void UpdateGamePlay() {
            base.UpdateGamePlay();

            for(int i = 0; i < sambaFeathers.Count; i++) {
                if(!sambaFeathers[i].IsComplete()) {
                    return;
                }
            }
            GameSucceeded();
        }
    }
}
