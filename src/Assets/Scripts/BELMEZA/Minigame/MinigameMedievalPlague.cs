/*
 * Adds a victory outro to the tap-to-escape game in which the rat runs off at a multiplied speed.
 */
using BELMEZA.Utility;
using UnityEngine;

namespace BELMEZA.Minigame {
    public class MinigameMedievalPlague : MinigameTapToEscapeBase {

        [SerializeField]
        private float ratSpeedMultiplierVictory = 6;

        public override void OutroUpdate() {
            base.OutroUpdate();

            //Make the rat run away normally
            enemyDesiredPos += enemyMoveSpeed.CurrentVal * Time.deltaTime * ratSpeedMultiplierVictory;

            // Lerping 4% of the gap each frame eases the rat toward its target x; y and z are
            // forced to zero.
            enemy.transform.position = new Vector3(Mathf.Lerp(enemy.transform.position.x, enemyDesiredPos, 0.04f), 0, 0);
        }

    }
}
