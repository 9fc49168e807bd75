/*
 * Runs a ramp puzzle that is won once every rotator left in the list reports complete. InitGame
 * may destroy one random rotator on low difficulty. UpdateGamePlay then polls the remaining
 * rotators each frame. The outro overrides either attach the ramp to the fail animation or hide
 * it, and running out of time always counts as a loss.
 */
using System.Collections.Generic;
using UnityEngine;
using BELMEZA.Utility;

namespace BELMEZA.Minigame {
    public class MinigameExtremeRamp : MiniGame {

        [Header("Extreme Ramp")]
        [SerializeField] List<RotatableCircleRamp> rotators;
        [SerializeField] GameObject rampObject;
        [SerializeField] TouchCamera touchCamera;

        [SerializeField] float rotateHintDelay = 0.7f;

        bool hasHinted;
        float rotateHintTime;

        protected override void Update() {
            base.Update();

            if(Time.fixedTime > rotateHintTime && !hasHinted) {
                hasHinted = true;
            }
        }

        protected override void InitGame() {
            base.InitGame();

            rotateHintTime = Time.fixedTime + rotateHintDelay;

            // Below difficulty 3, one random rotator is destroyed and also removed from the list,
            // so UpdateGamePlay no longer waits for it.
            if(GameStateManager.Instance.Difficulty < 3) {
                var ind = Random.Range(0, rotators.Count);
                UnityEngine.Object.Destroy(rotators[ind].gameObject);
                rotators.RemoveAt(ind);
            }
        }

        public override void UpdateGamePlay() {
            base.UpdateGamePlay();

            // The loop stops at the first unfinished rotator. With an empty list, done stays true
            // and the game succeeds on the first gameplay frame.
            bool done = true;
            foreach(RotatableCircleRamp rotator in rotators) {
                if(!rotator.IsComplete()) {
                    done = false;
                    break;
                }
            }
            if(done) {
                GameSucceeded();
            }
        }

        protected override void ShowOutroDefeat() {
            base.ShowOutroDefeat();

            // Parenting the ramp to the first fail animation object makes the ramp follow that
            // object's movement.
            rampObject.transform.parent = failAnims[0].transform;
        }

        protected override void ShowOutroVictory() {
            base.ShowOutroVictory();
            rampObject.SetActive(false);
        }

        protected override bool TimeUpWasGameWon() {
            return false;
        }
    }
}
