// The game's own MinigameWaterMagnet (absent from the scripts): tilt the sinking character past the mines.
using BELMEZA.Utility;
using UnityEngine;

namespace BELMEZA.Minigame {
    /// <summary>
    /// The character sinks from the surface to the bottom during the game time, steered by tilting. Touching a mine fails, reaching the bottom wins.
    /// </summary>
    public class MinigameWaterMagnet : MiniGame {
        [Header("Water Magnet - Hierarchy")]
        [SerializeField] private WaterMagnetCharacter character;
        [SerializeField] private GameObject minePrefab;
        [SerializeField] private Transform mineRoot;

        [Header("Water Magnet - Tuning")]
        [SerializeField] private float minX = -2.5f;
        [SerializeField] private float maxX = 2.5f;
        [SerializeField] private ScaledFloat sinkSpeed = new ScaledFloat(1.5f, 2.5f, 3.0f);
        [SerializeField] private ScaledFloat numMines = new ScaledFloat(3, 6, 8);

        protected override void InitGame() {
            base.InitGame();

            TotalGameTime.UpdateScaling(GameStateManager.Instance.Difficulty);
            sinkSpeed.UpdateScaling(GameStateManager.Instance.Difficulty);
            numMines.UpdateScaling(GameStateManager.Instance.Difficulty);

            character.Init(sinkSpeed.CurrentVal, minX, maxX, this);
            SpawnMines(character.transform.position);
        }

        // One mine per row, evenly spaced between the character's start and the bottom; one row's mine lies on the path the untilted character sinks along
        private void SpawnMines(Vector3 start) {
            int count = Mathf.RoundToInt(numMines.CurrentVal);
            int onPath = Random.Range(1, count + 1);
            for(int i = 1; i <= count; ++i) {
                Vector3 pos = new Vector3(i == onPath ? start.x : Random.Range(minX, maxX), start.y * i / (count + 1), 0.0f);
                Instantiate(minePrefab, pos, Quaternion.identity, mineRoot);
            }
        }

        public void PlayerHitMine(GameObject mine) {
            if(state != MinigameStates.InPlay) {
                return;
            }

            GameFailed();
        }

        protected override bool TimeUpWasGameWon() {
            return true;
        }
    }
}
