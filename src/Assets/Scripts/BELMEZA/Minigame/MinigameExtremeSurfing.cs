/*
 * Runs an obstacle-dodging surf minigame. InitGame routes any hit on the surfer to GameFailed.
 * StartGame scales the spawn interval, set size and row count by difficulty, and computes when
 * spawning should stop. Each frame, UpdateGamePlay counts down to the next set, spawns obstacles
 * at SpawnX in distinct rows, and destroys obstacles that have passed KillX. Surviving until
 * time-up wins.
 */
using System.Collections.Generic;
using UnityEngine;
using BELMEZA.Utility;
using GAF.Extensions;
using Random = UnityEngine.Random;

namespace BELMEZA.Minigame
{
	public class MinigameExtremeSurfing : MiniGame
	{
        [Header("Surfing Minigame")]
        [SerializeField]
        private GameObject[] Obstacles;

        [SerializeField]
        private ScaledFloat TimeBetweenSpawns;
        
        [SerializeField]
        private ScaledFloat MaxSpawnsPerSet;

        [SerializeField]
        private SurferCharacter surfer;

        [SerializeField]
        private float SpawnX;

        [SerializeField]
        private float KillX;

        [SerializeField]
        private float SpawnYMin;

        [SerializeField]
        private float SpawnYMax;

        [SerializeField]
        private ScaledFloat SpawnRows;

		[SerializeField]
		private GameObject obstacleRoot;

        /// <summary>
        /// Seconds until the next set is spawned. It is counted down in UpdateGamePlay.
        /// </summary>
        float timeTillSpawn;
        /// <summary>
        /// For example, a start at 10 s with a total of 30 s and a delay of 1 s stops spawning at
        /// 39 s. This leaves the last stopSpawningDelay seconds free of new obstacles.
        /// </summary>
        float stopSpawningTime;

		[SerializeField]
		private float stopSpawningDelay = 1.0f;

        protected override void InitGame()
		{
			base.InitGame();
			
			// Any collision reported by the surfer ends the game as a failure.
			this.surfer.OnHitAnythingDelegate += this.GameFailed;
		}

		protected override void StartGame()
        {
			base.StartGame();
			
			this.TimeBetweenSpawns.UpdateScaling(GameStateManager.Instance.Difficulty);
			this.MaxSpawnsPerSet.UpdateScaling(GameStateManager.Instance.Difficulty);
			this.SpawnRows.UpdateScaling(GameStateManager.Instance.Difficulty);

			this.stopSpawningTime = this.timeMinigameStarted + this.TotalGameTime.CurrentVal - this.stopSpawningDelay;
            this.timeTillSpawn = this.TimeBetweenSpawns.CurrentVal;
        }

        public override void UpdateGamePlay()
        {
            base.UpdateGamePlay();

			this.timeTillSpawn -= Time.deltaTime;
            if (this.timeTillSpawn <= 0.0f &&
				Time.fixedTime < this.stopSpawningTime)
            {
                // Adding the interval, rather than assigning it, keeps the cadence steady. With an
                // interval of 1.5 and a timer of -0.1, the next set comes in 1.4.
                this.timeTillSpawn += this.TimeBetweenSpawns.CurrentVal;

                this.SpawnRandomEnemy();
            }

            foreach (Transform child in this.obstacleRoot.transform)
            {
                if (child.position.x < this.KillX)
                {
                    // Destroy takes effect at the end of the frame, so removing children while
                    // iterating obstacleRoot's transform does not disturb the loop.
                    Destroy(child.gameObject);
				}
            }
        }

		protected override bool TimeUpWasGameWon()
		{
			return true;
		}

		private void SpawnRandomEnemy()
        {
            // The integer Random.Range excludes the maximum. With MaxSpawnsPerSet 3 a set has 0, 1
            // or 2 obstacles, so a set can be empty.
            int numThingsToSpawn = Random.Range(0, (int) this.MaxSpawnsPerSet.CurrentVal);
            List<int> spawnRowsAvailable = new List<int>();
            for (int idx = 0; idx < this.SpawnRows.CurrentVal; idx++)
            {
                spawnRowsAvailable.Add(idx);
			}
            for (int spawnIdx = 0; spawnIdx < numThingsToSpawn; spawnIdx++)
            {
                // With SpawnYMin -2, SpawnYMax 2 and 4 rows, rowHeight is 1 and the rows sit at Y
                // -2, -1, 0 and 1.
                float rowHeight = (this.SpawnYMax - this.SpawnYMin) / this.SpawnRows.CurrentVal;

                int rowForThisSpawn = Random.Range(0, spawnRowsAvailable.Count);
                int spawnRowGenerated = spawnRowsAvailable[rowForThisSpawn];
                // Removing the chosen row keeps every obstacle in a set in a different row. A set
                // therefore needs no more spawns than there are rows.
                spawnRowsAvailable.RemoveAt(rowForThisSpawn);

                float spawnY = this.SpawnYMin + (spawnRowGenerated * rowHeight);

                int objToSpawnIdx = Random.Range(0, Obstacles.Length);

                GameObject spawnedObj = Instantiate(Obstacles[objToSpawnIdx], this.obstacleRoot.transform);
                spawnedObj.transform.position = new Vector3(this.SpawnX, spawnY, 0.0f);
            }
        }

		public override int GetScore()
		{
			// Only a win scores; a loss gives 0.
			return bIsVictory ? GetDefaultScore() : 0;
		}
	}
}
