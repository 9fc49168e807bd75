/*
 * Sets up a chain of satellite receivers. It scales the angle range by difficulty, drops the first
 * receiver below difficulty 2, and turns each owning satellite by a random angle of random sign.
 * The first remaining receiver is kept powered every frame, and the game is won when every
 * remaining receiver is complete.
 */
using BELMEZA.Utility;
using System.Collections.Generic;
using UnityEngine;

namespace BELMEZA.Minigame {
    public class MinigameSpaceSatellite : MiniGame {

        [Header("Satellite Minigame")]
        [SerializeField] private ScaledFloat minAngle;
        [SerializeField] private ScaledFloat maxAngle;
        [SerializeField] private List<SatelliteReciever> satellites;

        protected override void InitGame() {
            base.InitGame();

            minAngle.UpdateScaling(GameStateManager.Instance.Difficulty);
            maxAngle.UpdateScaling(GameStateManager.Instance.Difficulty);

            //Disable the first satellite on difficulties less than 2
            if(GameStateManager.Instance.Difficulty < 2) {
                // After removal, index 0 holds the former second receiver, so that receiver is the
                // one powered below.
                satellites[0].OwningSatellite.gameObject.SetActive(false);
                satellites.RemoveAt(0);
            }

            for(int i = 0; i < satellites.Count; i++) {
                // Receivers without an owning satellite are left unrotated.
                if(!satellites[i].OwningSatellite) {
                    continue;
                }

                // The magnitude is drawn between the scaled min and max and the sign is random, so
                // a 20 to 60 range yields either 20..60 or -60..-20 degrees.
                float angle = Random.Range(minAngle.CurrentVal, maxAngle.CurrentVal) * (ExtensionMethods.RandomBool() ? -1.0f : 1.0f);
                satellites[i].OwningSatellite.transform.Rotate(Vector3.forward, angle);
            }

            //power up the first satellite
            satellites[0].Powered = true;

        }

        public override void UpdateGamePlay() {
            base.UpdateGamePlay();

            //keeping the first thing here powered
            satellites[0].Powered = true;

            // Returning at the first incomplete receiver delays success until all are complete.
            for(int i = 0; i < satellites.Count; i++) {
                if(!satellites[i].IsComplete()) {
                    return;
                }
            }
            GameSucceeded();
        }
    }
}
