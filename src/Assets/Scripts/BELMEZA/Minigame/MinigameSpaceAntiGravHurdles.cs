/*
 * Builds a rotating planet ringed with randomly spaced craters, plus a difficulty-dependent number
 * of bubbles. Each frame it spins the planet and slides every bubble left at bubbleSpeed. Each
 * bubble starts at an X equal to bubbleSpeed times its scheduled time, and the game lasts the
 * bubble count times the interval, plus the first delay, plus one second. The character's death
 * fails the game, and lasting until time-up wins.
 */
using BELMEZA.Utility;
using System.Collections.Generic;
using UnityEngine;

namespace BELMEZA.Minigame
{
    public class MinigameSpaceAntiGravHurdles : MiniGame
    {
        [Header("Planet Minigame")]
        [SerializeField]
        private Transform planetTrans;
        [SerializeField]
        private ScaledFloat firstBubbleDelay = new ScaledFloat(5f, 2.3f);
        [SerializeField]
        private ScaledFloat bubbleInterval = new ScaledFloat(4f, 2.3f);
        [SerializeField]
        private ScaledFloat bubbleSpeed = new ScaledFloat(3f, 6.5f);
        [SerializeField]
        private float rotationSpeed;
        [SerializeField]
        private SpaceHurdleCharacter character;

        [Header("Craters")]
        [SerializeField]
        private float craterMinSpawnRadius;
        [SerializeField]
        private float craterMaxSpawnRadius;
        [SerializeField]
        private float minSpaceBetweenCraters;
        [SerializeField]
        private float maxSpaceBetweenCraters;

        [Header("Bubbles")]
        [SerializeField]
        private Transform bubbleSpawnTrans;
        [SerializeField]
        private float bubbleMinSpawnY;
        [SerializeField]
        private float bubbleMaxSpawnY;
        [SerializeField]
        private ScaledFloat numSpawnRows;

        [Header("Prefabs")]
        [SerializeField]
        private GameObject[] craterPrefabs;
        [SerializeField]
        private GameObject bubblePrefab;
        private List<GameObject> bubbles;

        private float gameTime;

        protected override void InitGame()
        {
            base.InitGame();

            bubbles = new List<GameObject>();

            firstBubbleDelay.UpdateScaling(GameStateManager.Instance.Difficulty);
            bubbleInterval.UpdateScaling(GameStateManager.Instance.Difficulty);
            bubbleSpeed.UpdateScaling(GameStateManager.Instance.Difficulty);
            numSpawnRows.UpdateScaling(GameStateManager.Instance.Difficulty);

            // The bubble count is two, plus one per two difficulty levels floored, capped at four.
            // Difficulty 3 gives 3 bubbles.
            int numBubbles = (int)Mathf.Min(2 + Mathf.Floor(GameStateManager.Instance.Difficulty / 2f), 4);

            float curAngle = 0;
            // Each step advances the angle by a random amount between minSpaceBetweenCraters and
            // maxSpaceBetweenCraters degrees. Placement stops at the first angle past 355, and
            // that angle is not used.
            while (true)
            {
                curAngle = Random.Range(curAngle + minSpaceBetweenCraters, curAngle + maxSpaceBetweenCraters);
                if (curAngle > 355f)
                {
                    break;
                }

                SpawnObjectOnPlanet(craterPrefabs.GetRandomInArray(), Random.Range(craterMinSpawnRadius, craterMaxSpawnRadius), curAngle);
            }

            for (int i = 0; i < numBubbles; ++i)
            {
                // Bubble i is due at firstBubbleDelay plus i intervals. With a delay of 5 and an
                // interval of 4, the bubbles are due at 5, 9 and 13 seconds.
                float spawnTime = i * bubbleInterval.CurrentVal + firstBubbleDelay.CurrentVal;
                bubbles.Add(SpawnBubble(spawnTime));
            }

            // Continuing the example with three bubbles, the game lasts 3 × 4 + 5 + 1 = 18
            // seconds.
            gameTime = numBubbles * bubbleInterval.CurrentVal + firstBubbleDelay.CurrentVal + 1f;

            character.DiedDelegate += GameFailed;
        }

        public override float GetGameTime()
        {
            return gameTime;
        }

        public override void UpdateGamePlay()
        {
            base.UpdateGamePlay();

            planetTrans.Rotate(0, 0, rotationSpeed * Time.deltaTime);

            for (int i = 0; i < bubbles.Count; ++i)
            {
                bubbles[i].transform.position += (Vector3.left * bubbleSpeed.CurrentVal * Time.deltaTime);
            }
        }

        protected void SpawnObjectOnPlanet(GameObject _toSpawn, float _radius, float _angle)
        {
            // Rotating the up vector by the angle about Z and scaling it by the radius gives the
            // offset from the planet centre. Parenting to planetTrans makes the crater turn with
            // the planet.
            Vector3 spawnPos = Quaternion.Euler(0f, 0f, _angle) * Vector3.up;
            spawnPos *= _radius;

            GameObject.Instantiate(_toSpawn, spawnPos + this.planetTrans.position, GetRotationToCenter(spawnPos + this.planetTrans.position), this.planetTrans);
        }

        protected Quaternion GetRotationToCenter(Vector3 _fromPos)
        {
            return Quaternion.Euler(0f, 0f, ((Vector2)this.planetTrans.position).AngleBetween(_fromPos) - 90f);
        }

        protected GameObject SpawnBubble(float _time)
        {
            Vector3 spawnPos = Vector3.zero;
            // Instantiate with a parent takes a world position. At bubbleSpeed 3, a bubble due at
            // 5 seconds starts at X 15 and reaches X 0 after 5 seconds of leftward gameplay
            // motion.
            spawnPos.x = bubbleSpeed.CurrentVal * _time;
            spawnPos.y = GetRandomBubbleSpawnHeight();

            return GameObject.Instantiate(bubblePrefab, spawnPos, Quaternion.identity, bubbleSpawnTrans);
        }

        protected float GetRandomBubbleSpawnHeight()
        {
            // Heights are spaced by the range divided by the row count, and the top value itself
            // is never returned. With a range of 0 to 3 and three rows, the result is 0, 1 or 2.
            float stepSize = (bubbleMaxSpawnY - bubbleMinSpawnY) / numSpawnRows.CurrentVal;

            int random = Random.Range(0, Mathf.RoundToInt(numSpawnRows.CurrentVal));

            return bubbleMinSpawnY + (random * stepSize);
        }

        protected override bool TimeUpWasGameWon()
        {
            return true;
        }

        public override int GetScore()
        {
            return (bIsVictory ? GetDefaultScore() : 0);
        }
    }
}
