/*
 * Sets up a river crossing from RiverObstacle rows. InitGame shuffles a difficulty-based set of
 * obstacle prefabs and instantiates at most one per row. LayoutObstacles then gives each row a
 * target x, time and signed speed through SetTargetAtTime, so the rows form a path in time. The
 * RiverPlayer's died and won delegates end the game. Other code can query rows through
 * GetObstacleInRow and the row-height helpers, and the game lasts one second past the last row's
 * time.
 */
using UnityEngine;
using System.Collections.Generic;
using BELMEZA.Utility;

namespace BELMEZA.Minigame
{
	public class MinigameOutdoorsRiver : MiniGame
	{
		[Header("River Minigame")]
		[SerializeField] RiverObstacle crocPrefab;
		[SerializeField] RiverObstacle longLogPrefab;
		[SerializeField] RiverObstacle medLogPrefab;
		[SerializeField] RiverObstacle shortLogPrefab;
		[SerializeField] Transform spawnedObjectRoot;
		[SerializeField] int numSpawns = 5;
		public int NumSpawns {get{ return numSpawns; }}

		[SerializeField] float minSpawnY;
		[SerializeField] float maxSpawnY;
		public float HeightPerColumn { get; set; }

		[SerializeField] float minCrossX;
		[SerializeField] float maxCrossX;

		[SerializeField] RiverPlayer character;

		[SerializeField] ScaledFloat startSpeed;
		[SerializeField] ScaledFloat jumpIntervalBase;
		[SerializeField] int jumpIntervalRange;

		RiverObstacle[] riverObstacles;

		float lastObstacleTime;

		protected override void InitGame ()
		{
			base.InitGame ();

			character.CharacterDiedDelegate += GameFailed;
			character.CharacterWonDelegate += GameSucceeded;

			startSpeed.UpdateScaling(GameStateManager.Instance.Difficulty);
			jumpIntervalBase.UpdateScaling(GameStateManager.Instance.Difficulty);
			// The vertical span split evenly: spawn Y from 0 to 10 with 5 rows gives 2 per row.
			HeightPerColumn = (maxSpawnY - minSpawnY) / NumSpawns;
			riverObstacles = new RiverObstacle[NumSpawns];
			List<RiverObstacle> riverObs = new List<RiverObstacle>();
			GetObstaclesForGame(ref riverObs);
			riverObs.RandomizeList();
			// Each difficulty set adds five prefabs, so with numSpawns above five the extra slots
			// stay null.
			for(int i = 0; i < Mathf.Min(riverObs.Count, NumSpawns); ++i)
			{
				riverObstacles[i] = Instantiate(riverObs[i], spawnedObjectRoot);
			}
			LayoutObstacles();
		}

		void LayoutObstacles()
		{
			if (!riverObstacles.IsValidIndex (0))
				return;
			
			// Each speed is 1.5 times the previous one: a start of 2 gives 2, 3, 4.5, 6.75,
			// 10.125.
			List<float> speeds = new List<float>(NumSpawns);
			speeds.Add (startSpeed.CurrentVal);

			for(int k = 1; k < NumSpawns; ++k)
			{
				speeds.Add (speeds[k-1] * (3f/2f));
			}

			float currentX = 0f;
			float currentTime = 3f;
			// Row 0 sits at x 0 at 3 s with the slowest speed. Removing that speed means each
			// remaining speed is used by exactly one later row.
			riverObstacles [0].SetTargetAtTime (this, 0, 0, 3f, speeds[0]);
			speeds.RemoveAt (0);

			for(int i = 1; i < riverObstacles.Length; ++i)
			{
				float flip = ExtensionMethods.RandomBool () ? 1f : -1f;

				// Integer division of the truncated base by the range. With base 4.7 and range 2
				// this gives 4 / 2 = 2, and Random.Range(0, 2) returns 0 or 1, so the interval is
				// 4.7 or 6.7.
				int multiplier = (int)jumpIntervalBase.CurrentVal / jumpIntervalRange;
				float jumpInterval = jumpIntervalBase.CurrentVal + (UnityEngine.Random.Range (0, jumpIntervalRange) * multiplier);
				float time = currentTime + jumpInterval;
				int index = 0;
				// Row 1 always takes the next slowest speed; later rows draw from what is left.
				if (i >= 2)
					index = UnityEngine.Random.Range (0, speeds.Count);
				float speed = speeds [index];
				speeds.RemoveAt(index);
				float speedX = speed * flip;
				float distance = jumpInterval * speedX;

				// Make sure we dont go past the puzzle
				// if so, flip and go backwards, thats cooler
				float xPos = currentX + distance;
				// When the row would land outside the crossing bounds, the direction is reversed
				// and the position recomputed once.
				if (xPos > maxCrossX || xPos < minCrossX)
				{
					flip = -flip;
					speedX = speed * flip;
					distance = jumpInterval * speedX;
					xPos = currentX + distance;
				}
				riverObstacles[i].SetTargetAtTime(this, i, xPos, time, speedX);

				currentX = xPos;
				currentTime = time;

				// Ends up holding the time of the final row, which GetGameTime extends by one
				// second.
				lastObstacleTime = currentTime;
			}
		}

		public override float GetGameTime ()
		{
			return lastObstacleTime + 1f;
		}

		public RiverObstacle GetObstacleInRow(int row)
		{
			if (riverObstacles.IsValidIndex (row))
			{
				return riverObstacles [row];
			}
			return null;
		}

		public float GetRowHeight(int row)
		{
			// Interpolates by row / NumSpawns: row 2 of 5 sits 40% of the way from minSpawnY to
			// maxSpawnY.
			return ExtensionMethods.ExtendedLerp (minSpawnY, maxSpawnY, (float)row / NumSpawns);
		}

		public float GetRowHeightFromBottom(int row)
		{
			return ExtensionMethods.ExtendedLerp (minSpawnY, maxSpawnY, (float)row / NumSpawns) - minSpawnY;
		}

		/// <summary>
		/// Every band has one crocodile and five obstacles in total; higher difficulty swaps long
		/// logs for medium and short ones.
		/// </summary>
		void GetObstaclesForGame(ref List<RiverObstacle> riverObs)
		{
			float difficulty = GameStateManager.Instance.Difficulty;
			if(difficulty < 2)
			{
				riverObs.Add (crocPrefab);
				riverObs.Add (longLogPrefab);
				riverObs.Add (longLogPrefab);
				riverObs.Add (longLogPrefab);
				riverObs.Add (medLogPrefab);
			}
			else if(difficulty < 4)
			{
				riverObs.Add (crocPrefab);
				riverObs.Add (longLogPrefab);
				riverObs.Add (longLogPrefab);
				riverObs.Add (medLogPrefab);
				riverObs.Add (shortLogPrefab);
			}
			else if(difficulty < 6)
			{
				riverObs.Add (crocPrefab);
				riverObs.Add (longLogPrefab);
				riverObs.Add (medLogPrefab);
				riverObs.Add (shortLogPrefab);
				riverObs.Add (shortLogPrefab);
			}
			else if(difficulty < 8)
			{
				riverObs.Add (crocPrefab);
				riverObs.Add (medLogPrefab);
				riverObs.Add (medLogPrefab);
				riverObs.Add (shortLogPrefab);
				riverObs.Add (shortLogPrefab);
			}
			else
			{
				riverObs.Add (crocPrefab);
				riverObs.Add (medLogPrefab);
				riverObs.Add (shortLogPrefab);
				riverObs.Add (shortLogPrefab);
				riverObs.Add (shortLogPrefab);
			}
		}
	}
}
