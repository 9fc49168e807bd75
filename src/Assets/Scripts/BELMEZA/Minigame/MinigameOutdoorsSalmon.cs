/*
 * Runs a salmon-tapping minigame. Fish are spawned from a recycle stack at a random x and one of
 * the configured heights, on a fixed delay after a difficulty-scaled initial wait. Each Salmon
 * reports back through OnTapSalmon, RecycleSalmon and SalmonEscaped. One escape fails the game,
 * while lasting until the computed game time wins.
 */
using UnityEngine;
using BELMEZA.Utility;

namespace BELMEZA.Minigame
{
    public class MinigameOutdoorsSalmon : MiniGame
    {
        #region Types
        /// <summary>
        /// Pairs a spawn y with the sorting layer passed to Salmon.Init, so fish at one height
        /// share a layer.
        /// </summary>
        [System.Serializable]
        public class SpawnHeight
        {
            public float yPos;
            public int  sortingLayer;
        }
        #endregion

        #region Fields
        [Header("Salmon Minigame")]
        [SerializeField]
        private Transform gameplayParent;
        [SerializeField]
        private GameObject salmonPrefab;
        [SerializeField]
        private float salmonSpawnMinX = -2f;
        [SerializeField]
        private float salmonSpawnMaxX = 2f;
        [SerializeField]
        private SpawnHeight[] salmonSpawnHeights;

        [Header("Salmon Game Balancing")]
        [SerializeField]
        private ScaledFloat initialDelay = new ScaledFloat(2.5f, 2f / 3f, 1f / 3f);
        [SerializeField]
        private ScaledFloat delayBetweenSalmon = new ScaledFloat(1.5f, 0.5f, 1f / 3f);
        [SerializeField]
        private ScaledFloat delayRandomRange = new ScaledFloat(0.5f, 4f / 15f, 2f / 12f);
        [SerializeField]
        private ScaledFloat jumpDuration = new ScaledFloat(1.5f, 1f / 1.2f, 0.4f);

        public TouchCamera touchCamera;
        private float nextSpawnTime;
        private float totalGameTime;
        public int numSalmonTaps { get; private set; }
        private RecycleStack recycleStackSalmon = new RecycleStack();
        #endregion

        protected override void InitGame()
        {
            base.InitGame();

            jumpDuration.UpdateScaling(GameStateManager.Instance.Difficulty);
            // nextSpawnTime is an absolute Time.time value, so the first fish appears initialDelay
            // seconds after init.
            nextSpawnTime = Time.time;

            // At least six salmon: difficulty 2 gives 4, raised to 6, and difficulty 8 gives 7.
            float fTotalSalmonCount = Mathf.Max(3 + GameStateManager.Instance.Difficulty * 0.5f, 6);
            initialDelay.UpdateScaling(GameStateManager.Instance.Difficulty);
            nextSpawnTime += initialDelay.CurrentVal;
            delayBetweenSalmon.UpdateScaling(GameStateManager.Instance.Difficulty);
            // Six salmon at 1.5 s apart give 9 s plus a random extra between delayRandomRange's
            // from and to values. That range is used without UpdateScaling.
            float fLastSpawnTime = fTotalSalmonCount * delayBetweenSalmon.CurrentVal + Random.Range(delayRandomRange.fromVal, delayRandomRange.toVal);
            totalGameTime = fLastSpawnTime + 0.15f;
        }

        public override void UpdateGamePlay()
        {
            base.UpdateGamePlay();
			// At most one fish spawns per frame, and the gap to the next is the scaled delay with
			// no random part.
			if (Time.time > nextSpawnTime)
            {
                SpawnHeight randomSpawnHeight = salmonSpawnHeights[Random.Range(0, salmonSpawnHeights.Length)];
                nextSpawnTime = Time.time + delayBetweenSalmon.CurrentVal;
                // Pooled fish are reused, so each is re-parented and given a fresh position and
                // Init call before use.
                GameObject fishGameObj = recycleStackSalmon.RetrieveOrCreate(salmonPrefab, true);
                fishGameObj.transform.ParentAndResetTransform(gameplayParent);
                fishGameObj.transform.localPosition = new Vector3(Random.Range(salmonSpawnMinX, salmonSpawnMaxX), randomSpawnHeight.yPos, 0);
                Salmon fish = fishGameObj.GetComponent<Salmon>();
                // A prefab without a Salmon component throws rather than spawning an inert fish.
                if (fish == null)
                {
                    throw new UnityException("Could not find Salmon component attached to '" + salmonPrefab.name + "'");
                }

                fish.Init(this, jumpDuration.CurrentVal, randomSpawnHeight.sortingLayer);

                AudioController.Play("Salmon_Leap");
            }
        }

        protected override bool TimeUpWasGameWon()
        {
            return true;
        }

        public override int GetScore()
        {
            return bIsVictory ? GetDefaultScore() : 0;
        }

        public override float GetGameTime()
        {
            return totalGameTime;
        }

        public void OnTapSalmon(GameObject _gameObj)
        {
            numSalmonTaps++;
        }

        public void RecycleSalmon(GameObject _gameObj)
        {
            // The leap sound started at spawn is stopped whenever any fish is recycled.
            AudioController.Stop("Salmon_Leap");
            recycleStackSalmon.Recycle(_gameObj);
        }

        public void SalmonEscaped(GameObject _gameObj)
        {
            // The fish goes back to the pool before the game is failed.
            RecycleSalmon(_gameObj);
            GameFailed();
        }
    }
}
