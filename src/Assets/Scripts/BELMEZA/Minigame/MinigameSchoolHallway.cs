/*
 * Runs a side-scrolling dodge game: obstacles spawn in random rows at a difficulty-scaled
 * interval, and children that pass a kill X are destroyed. Each obstacle and the runner get draw
 * order and Z from their height. Spawning stops stopSpawningDelay seconds before the game time
 * ends, the runner's onDeath fails the game, and lasting until time-up wins. On defeat, the outro
 * slows every moving obstacle and background piece and hides the runner once the stampede passes
 * it.
 */
using BELMEZA.Utility;
using SVGImporter;
using System.Collections.Generic;
using UnityEngine;

namespace BELMEZA.Minigame
{
    public class MinigameSchoolHallway : MiniGame
    {
        [Header("Hallway Minigame")]
        [SerializeField]
        private GameObject[] Obstacles;
        [SerializeField]
        private GameObject[] BackgroundObjects;
        [SerializeField]
        private ScaledFloat TimeBetweenSpawns;
        [SerializeField]
        private ScaledFloat MaxSpawnsPerSet;
        [SerializeField]
        private HallwayCharacter runner;
        [SerializeField]
        private float SpawnYMin;
        [SerializeField]
        private float SpawnYMax;
        [SerializeField]
        private float killX;
        [SerializeField]
        private float backgroundKillX;
        [SerializeField]
        private float numRows;

        [SerializeField]
        private GameObject obstacleRoot;
        [SerializeField]
        private GameObject backgroundObjectRoot;

        [SerializeField]
        private Transform studentStampedeObject;

        [SerializeField]
        private float sortingStartZ;
        [SerializeField]
        private float sortingEndZ;

        private float timeTillSpawn;

        [SerializeField]
        private float stopSpawningDelay = 0.5f;
        private float stopSpawningTime;

        /// <summary>
        /// This list is filled only when the defeat outro begins, with every ConstantMove under
        /// both roots at that moment.
        /// </summary>
        private List<ConstantMove> activeConstantMoves = new List<ConstantMove>();
        private bool playingDefeat;

        protected override void InitGame()
        {
            base.InitGame();

            runner.onDeath += GameFailed;
        }

        protected override void StartGame()
        {
            base.StartGame();

            TimeBetweenSpawns.UpdateScaling(GameStateManager.Instance.Difficulty);
            MaxSpawnsPerSet.UpdateScaling(GameStateManager.Instance.Difficulty);

            // This is the absolute Time.fixedTime after which no obstacles spawn. A start at 10 s
            // with 8 s of game time and the default 0.5 s delay stops spawning at 17.5 s.
            stopSpawningTime = timeMinigameStarted + TotalGameTime.CurrentVal - stopSpawningDelay;

            SpawnBackgroundObject(0f);
        }

        protected override void ShowOutroDefeat()
        {
            base.ShowOutroDefeat();

            playingDefeat = true;
            runner.character.animator.Play("Lose");

            activeConstantMoves.AddRange(obstacleRoot.transform.GetComponentsInChildren<ConstantMove>());
            activeConstantMoves.AddRange(backgroundObjectRoot.transform.GetComponentsInChildren<ConstantMove>());

            studentStampedeObject.parent.position = new Vector3(studentStampedeObject.parent.position.x, runner.transform.position.y + 0.8f, studentStampedeObject.parent.position.z);
        }

        public override void OutroUpdate()
        {
            base.OutroUpdate();

            if (playingDefeat)
            {
                for (int i = 0; i < activeConstantMoves.Count; ++i)
                {
                    // Multiplying by 0.91 every outro frame decays each speed geometrically, to
                    // about 39% after ten frames.
                    activeConstantMoves[i].MoveSpeed *= 0.91f;
                }

                if (runner.character.gameObject.activeSelf)
                {
                    // The runner and its shadow are hidden once the stampede's first child has an
                    // X greater than the runner's.
                    if (studentStampedeObject.GetChild(0).position.x > runner.character.transform.position.x)
                    {
                        runner.character.gameObject.SetActive(false);
                        runner.shadow.SetActive(false);
                    }
                }
            }
        }

        public override void UpdateGamePlay()
        {
            base.UpdateGamePlay();

            timeTillSpawn -= Time.deltaTime;

            // timeTillSpawn starts at zero, so the first set spawns on the first update. Adding
            // the interval instead of resetting keeps the leftover time, so the average spacing
            // stays at TimeBetweenSpawns.
            if (timeTillSpawn <= 0 && Time.fixedTime < stopSpawningTime)
            {
                timeTillSpawn += TimeBetweenSpawns.CurrentVal;
                SpawnRandomEnemy();
            }

            foreach (Transform obstacle in obstacleRoot.transform)
            {
                if (obstacle.position.x < killX)
                {
                    // Destroy takes effect at the end of the frame, so this obstacle is still
                    // sorted just below.
                    Destroy(obstacle.gameObject);
                }

                Collider collider = obstacle.GetComponent<Collider>();
                SVGSorter svg = obstacle.GetComponent<SVGSorter>();
                SortY(obstacle, collider, svg);
            }

            SortY(runner.transform, runner.rootCollider, runner.GetComponent<SVGSorter>());

            foreach (Transform obj in backgroundObjectRoot.transform)
            {
                // A new background piece is spawned at the root's X only when one piece remains
                // and it has crossed X = 0.
                if (backgroundObjectRoot.transform.childCount <= 1)
                {
                    if (obj.position.x < 0)
                    {
                        SpawnBackgroundObject(backgroundObjectRoot.transform.position.x);
                    }
                }

                if (obj.position.x < backgroundKillX)
                {
                    Destroy(obj.gameObject);
                }
            }
        }

        private float GetNormalizedY(float posY)
        {
            // Maps a Y between SpawnYMin and SpawnYMax onto 0 to 1 and clamps it. With -2 and 2, a
            // Y of -1 gives 0.25.
            return Mathf.Clamp((posY - SpawnYMin) / (SpawnYMax - SpawnYMin), 0f, 1f);
        }

        private void SortY(Transform trans, Collider collider, SVGSorter sorter)
        {
            // Objects lacking a collider or an SVGSorter keep their current order and Z.
            if (collider == null)
            {
                return;
            }

            if (sorter == null)
            {
                return;
            }

            // This uses the collider's bottom edge. Continuing the example, a height of 0.25 gives
            // norm 0.75, a startLayerIndex of 750, and a Z three quarters of the way from
            // sortingStartZ to sortingEndZ.
            float height = GetNormalizedY(collider.bounds.min.y);
            float norm = 1 - height;

            sorter.startLayerIndex = Mathf.FloorToInt(norm * 1000);

            trans.position = new Vector3(
                trans.position.x,
                trans.position.y,
                sortingStartZ + ((sortingEndZ - sortingStartZ) * norm));
        }

        protected override bool TimeUpWasGameWon()
        {
            //If we reach that far without losing, we win!
            return true;
        }

        private void SpawnRandomEnemy()
        {
            //Decide how many items to spawn
            int numSpawns = Random.Range(1, (int)MaxSpawnsPerSet.CurrentVal);
            //the rows we are allowed to spawn in
            List<int> validRows = new List<int>();

            //all the rows
            for (int i = 0; i < numRows; ++i)
            {
                validRows.Add(i);
            }

            //remove the amount of the rows we are going to spawn 
            for (int i = 0; i < numSpawns; ++i)
            {
                // Rows are evenly spaced, with the first at SpawnYMin and the last at SpawnYMax.
                // With -2, 2 and five rows, the spacing is 1, giving rows at -2, -1, 0, 1 and 2.
                float rowHeight = (SpawnYMax - SpawnYMin) / (numRows - 1);
                int rowForThisSpawn = Random.Range(0, validRows.Count);
                int spawnRow = validRows[rowForThisSpawn];
                // Removing the chosen row stops two obstacles of one set from sharing a row.
                validRows.RemoveAt(rowForThisSpawn);

                float spawnY = SpawnYMin + (spawnRow * rowHeight);

                int objToSpawnIdx = Random.Range(0, Obstacles.Length);
                GameObject newObj = Instantiate(Obstacles[objToSpawnIdx], obstacleRoot.transform);

                // The row Y is added to the prefab's own position instead of replacing it.
                newObj.transform.position += new Vector3(0, spawnY);
            }
        }

        public override int GetScore()
        {
            return (bIsVictory ? GetDefaultScore() : 0);
        }

        private void SpawnBackgroundObject(float posX)
        {
            int objToSpawnIdx = Random.Range(0, BackgroundObjects.Length);
            GameObject newObj = Instantiate(BackgroundObjects[objToSpawnIdx], backgroundObjectRoot.transform);

            newObj.transform.position = new Vector3(posX, newObj.transform.position.y, newObj.transform.position.z);
        }
    }
}
