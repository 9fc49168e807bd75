/*
 * Counts clicks that are not over UI and wins when the count reaches targetValue. The outro then
 * plays timed train and character animations. On a win, ShowOutroVictory starts the train and
 * schedules the Success trigger. On a loss, SpawnTrainFail starts the train and hides the
 * character shortly after, and TrainFinished ends the outro.
 */
using BELMEZA.Utility;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace BELMEZA.Minigame {
    public class MinigameTrainCrossing : MiniGame {
        [SerializeField] private Text countingText;

        [SerializeField] private Animator train;
        [SerializeField] private Animator character;
        [SerializeField] private int targetValue = 10;

        private float gameTime;
        private float movePlayerVictoryTime;
        private float currentCount;
        private float hidePlayerOutroTime;
        private bool trainSpawned;

        protected override void InitGame() {
            base.InitGame();
            TotalGameTime.UpdateScaling(GameStateManager.Instance.SafetyDifficulty);
            gameTime = TotalGameTime.CurrentVal;
        }

        public override float GetGameTime() {
            return gameTime;
        }

        public override void UpdateGamePlay() {
            base.UpdateGamePlay();

            if(Input.GetMouseButtonDown(0) && !ExtensionMethods.IsOverUI()) {
                currentCount++;
                countingText.text = currentCount.ToString();
                AudioController.Play("Crossing_Tap");

                // currentCount is a float but only grows in whole steps, so the exact comparison
                // holds on the tenth click with the default target of 10.
                if(currentCount == targetValue) {
                    GameSucceeded();
                }
            }
        }

        public override void OutroUpdate() {
            base.OutroUpdate();

            if(!bIsVictory) {
                // trainSpawned guards this check because hidePlayerOutroTime starts at zero.
                // Without the guard, the character would be hidden as soon as the defeat outro
                // begins.
                if(Time.fixedTime > hidePlayerOutroTime && trainSpawned) {
                    character.gameObject.SetActive(false);
                }
            } else {
                if(Time.fixedTime > movePlayerVictoryTime) {
                    character.SetTrigger("Success");
                }
            }
        }

        protected override bool TimeUpWasGameWon() {
            return currentCount == targetValue;
        }

        public override int GetScore() {
            if(bIsVictory) {
                // Time left scales the reward: a default score of 100 with a remaining ratio of
                // 0.25 gives RoundToInt(125) = 125.
                float multiplier = 1f + GetTimeRemainingRatio();
                return Mathf.RoundToInt(GetDefaultScore() * multiplier);
            }
            return 0;
        }

        protected override void ShowOutroVictory() {
            train.enabled = true;
            movePlayerVictoryTime = Time.fixedTime + 0.6f;
        }

        protected override void ShowOutroDefeat() {
            character.SetTrigger("Failed");
        }

        public void SpawnTrainFail() {
            trainSpawned = true;

            train.enabled = true;
            hidePlayerOutroTime = Time.fixedTime + 0.15f;
        }

        public void TrainFinished() {
            if(!bIsVictory) {
                SetOutroOver();
            }
        }
    }
}
