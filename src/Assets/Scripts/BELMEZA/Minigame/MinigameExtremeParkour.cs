/*
 * Generates and places a randomized runner track. InitGame scales the track length and trap
 * spacing by difficulty. CreateMapData then fills one ParkourMapData per column: platforms keep
 * the previous height, traps appear at random gaps, and the column after a trap is moved by
 * trapColumnWidth and given a new random height. PlaceMap instantiates a platform or trap prefab
 * for each column, choosing platform end pieces by looking at the neighbours. The game time is
 * derived from the track length and the character's speed, so reaching time-up counts as a win.
 * Falling below killY fails at once.
 */
using UnityEngine;
using BELMEZA.Utility;
using GAF.Extensions;

namespace BELMEZA.Minigame
{
	/// <summary>
	/// One generated column: its kind, its world X and its height.
	/// </summary>
	public class ParkourMapData
	{
		public ParkourBlockTypes BlockType;

		public float YValue;
		
		public float XValue;

		public ParkourMapData(ParkourBlockTypes blockType, float xValue, float yValue)
		{
			this.BlockType = blockType;
			this.YValue = yValue;
			this.XValue = xValue;
		}
	}

	public class MinigameExtremeParkour : MiniGame
	{
		[Header("Parkour Minigame")]
		[SerializeField] private Transform gameplayContainer;

		[SerializeField] private ParkourCharacter character;

		[Header("Random Gen")]
		[SerializeField] private GameObject platformLeft;
		[SerializeField] private GameObject platformMiddle;
		[SerializeField] private GameObject platformRight;
		[SerializeField] private GameObject platformSingle;

		[SerializeField] private GameObject[] animalTraps;

		/// <summary>
		/// Truncated to an int, this is the number of columns in the generated track.
		/// </summary>
		[SerializeField] private ScaledFloat trackLengthColumns;

		[SerializeField] private ScaledFloat minNumColumnsBetweenTraps;
		[SerializeField] private ScaledFloat maxNumColumnsBetweenTraps;

		[SerializeField] private float columnWidth;
		[SerializeField] private float trapColumnWidth;

		[SerializeField] private float minGroundHeight;
		[SerializeField] private float maxGroundHeight;

		private ParkourMapData[] parkourMapData;

		/// <summary>
		/// If the character's Y drops below this, it has fallen off the track and the game fails.
		/// </summary>
		[SerializeField] private float killY = -1f;

		protected override void InitGame()
		{
			base.InitGame();
			
			this.trackLengthColumns.UpdateScaling(GameStateManager.Instance.Difficulty);
			this.minNumColumnsBetweenTraps.UpdateScaling(GameStateManager.Instance.Difficulty);
			this.maxNumColumnsBetweenTraps.UpdateScaling(GameStateManager.Instance.Difficulty);
			
			CreateMapData();

			PlaceMap();
		}

		public override float GetGameTime()
		{
			// For example, a last column at X 19 with columnWidth 1 gives a length of 20. At speed
			// 5 that is 4 seconds, minus 0.6, giving 3.4. This needs the map data from InitGame.
			return GetTrackUnitLength() / character.speed.CurrentVal - 0.6f;
		}
		
		protected override bool TimeUpWasGameWon()
		{
			return true;
		}

		private void CreateMapData()
		{
			// Column 0 is always a platform at X 0 with a random height.
			parkourMapData = new ParkourMapData[(int) this.trackLengthColumns.CurrentVal];
			parkourMapData[0] = new ParkourMapData(ParkourBlockTypes.Platform, 0f, Random.Range(minGroundHeight, maxGroundHeight));
			// Adds the first column's height to the character's scene position so it starts on
			// that platform.
			character.transform.position += new Vector3(0f, this.parkourMapData[0].YValue, 0f);

			int nextTrapIndex = -1;

			ParkourMapData prevMapData = parkourMapData[0];

			for (int idx = 1; idx < this.parkourMapData.Length; idx++)
			{
				if (nextTrapIndex == -1)
				{
					// The integer Random.Range excludes its maximum. With min 2 and max 5, the
					// next trap lands 2 to 4 columns ahead.
					nextTrapIndex = idx + Random.Range( (int) minNumColumnsBetweenTraps.CurrentVal, 
													    (int) maxNumColumnsBetweenTraps.CurrentVal);
				}

				if (idx == nextTrapIndex)
				{
					// A trap column sits one columnWidth ahead at the previous height.
					parkourMapData[idx] = new ParkourMapData(ParkourBlockTypes.AnimalTrap, prevMapData.XValue + columnWidth,
						prevMapData.YValue);

					nextTrapIndex = -1;
				}
				else
				{
					// For example, with columnWidth 1 and trapColumnWidth 2, platforms at X 0 and
					// 1 followed by a trap at 2 put the next platform at X 4, on a new random
					// height.
					if (prevMapData.BlockType == ParkourBlockTypes.AnimalTrap)
					{
						//Trap, determine a new down position
						parkourMapData[idx] = new ParkourMapData(ParkourBlockTypes.Platform, prevMapData.XValue + trapColumnWidth,
							Random.Range(minGroundHeight, maxGroundHeight));
					}
					else
					{
						parkourMapData[idx] =
							new ParkourMapData(ParkourBlockTypes.Platform, prevMapData.XValue + columnWidth, prevMapData.YValue);
					}
				}

				prevMapData = parkourMapData[idx];
			}
		}

		/// <summary>
		/// Walks the columns in order. The first and last columns get special handling, and each
		/// interior column is placed by its own type and its neighbours' types.
		/// </summary>
		private void PlaceMap()
		{
			for (int i = 0; i < this.parkourMapData.Length; i++)
			{
				float currentBlockX = this.parkourMapData[i].XValue;
				float currentBlockY = this.parkourMapData[i].YValue;

				ParkourMapData prevMapData;
				GetParkourMapData(i - 1, out prevMapData);

				ParkourMapData nextMapData;
				GetParkourMapData(i + 1, out nextMapData);

				if (prevMapData == null)
				{
					// A first column followed by a trap uses the right-end piece, so the platform
					// visibly ends before the gap.
					if (nextMapData.BlockType == ParkourBlockTypes.AnimalTrap)
					{
						Instantiate(this.platformRight, new Vector3(currentBlockX, currentBlockY, 0f), Quaternion.identity, gameplayContainer);
					}
					else
					{
						Instantiate(this.platformMiddle, new Vector3(currentBlockX, currentBlockY, 0f), Quaternion.identity, gameplayContainer);
					}
					continue;
				}

				if (nextMapData == null)
				{
					// The last column uses a single piece when it follows a trap and a right-end
					// piece otherwise. The break then ends the loop.
					if (prevMapData.BlockType == ParkourBlockTypes.AnimalTrap)
					{
						Instantiate(this.platformSingle, new Vector3(currentBlockX, currentBlockY, 0f), Quaternion.identity, gameplayContainer);
					}
					else
					{
						Instantiate(this.platformRight, new Vector3(currentBlockX, currentBlockY, 0f), Quaternion.identity, gameplayContainer);
					}
					break;
				}

				switch (this.parkourMapData[i].BlockType)
				{
					case ParkourBlockTypes.Platform:
					{
						// Between two platforms the piece is a middle. With only a platform before
						// it, it is a right end. With only a platform after it, it is a left end.
						// With traps on both sides, it is a single.
						if (prevMapData.BlockType == ParkourBlockTypes.Platform &&
							nextMapData.BlockType == ParkourBlockTypes.Platform)
						{
							Instantiate(this.platformMiddle, new Vector3(currentBlockX, currentBlockY, 0f), Quaternion.identity, gameplayContainer);
						}
						else if (prevMapData.BlockType == ParkourBlockTypes.Platform)
						{
							Instantiate(this.platformRight, new Vector3(currentBlockX, currentBlockY, 0f), Quaternion.identity, gameplayContainer);
						}
						else if (nextMapData.BlockType == ParkourBlockTypes.Platform)
						{
							Instantiate(this.platformLeft, new Vector3(currentBlockX, currentBlockY, 0f), Quaternion.identity, gameplayContainer);
						}
						else
						{
							Instantiate(this.platformSingle, new Vector3(currentBlockX, currentBlockY, 0f), Quaternion.identity, gameplayContainer);
						}
						break;
					}
					case ParkourBlockTypes.AnimalTrap:
					{
						// A random prefab from animalTraps is used for each trap.
						Instantiate(this.animalTraps.GetRandomInArray(), new Vector3(currentBlockX, currentBlockY, 0f), Quaternion.identity, gameplayContainer);
						break;
					}
				}
			}
		}

		/// <summary>
		/// Returns false and leaves mapData null for an out-of-range column. PlaceMap relies on
		/// that null to find the ends of the track.
		/// </summary>
		private bool GetParkourMapData(int column, out ParkourMapData mapData)
		{
			mapData = null;
			if (this.parkourMapData.IsValidIndex(column))
			{
				mapData = this.parkourMapData[column];

				return true;
			}

			return false;
		}

		private float GetTrackUnitLength()
		{
			float length = this.parkourMapData[this.parkourMapData.Length - 1].XValue;
			// Adds one columnWidth so the length covers the width of the last column, not just its
			// starting X.
			length += this.columnWidth;

			return length;
		}

		public override void UpdateGamePlay()
		{
			base.UpdateGamePlay();

			if (this.character.transform.position.y < killY)
			{
				this.GameFailed();
			}
		}

		protected override void GameFailed()
		{
			// PostGameTime is zeroed before the base failure handling runs.
			PostGameTime = 0.0f;
			
			base.GameFailed();
		}

		public override int GetScore()
		{
			// Only a win scores; a loss gives 0.
			return bIsVictory ? base.GetDefaultScore() : 0;
		}
	}
}
