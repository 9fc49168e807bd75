/*
 * Runs a photography minigame. InitGame hides every alien spot and builds a schedule of spawn
 * times and display durations scaled by difficulty, and derives the game time from that schedule.
 * Each update, a click outside UI takes a snapshot. Once the time since start passes the next
 * scheduled spawn, an alien is shown at a random unused spot. Clicking any alien wins, and time
 * running out is a loss.
 */
using UnityEngine;
using System.Collections.Generic;

namespace BELMEZA.Minigame
{
	public class MinigameSpacePhotography : MiniGame 
	{
		[SerializeField]
		private List<SpacePhotographyAlien> alienSpots;

		[SerializeField]
		private Utility.ScaledFloat timeBetweenSpawns;

		[SerializeField]
		private Utility.ScaledFloat activeTime;

		[SerializeField]
		private Utility.ScaledFloat introTime;

		[SerializeField]
		private CameraSnapImage snapImage;

		[SerializeField]
		private CameraRandomTargeting cameraRandomTarget;

		private float gameTime;

		private int numSpawns;

		private class AlienSpawnData
		{
			public float TimeOfSpawn;
			public float TimeDelay;

			public AlienSpawnData(float _timeOfSpawn, float _timeDelay)
			{
				TimeOfSpawn = _timeOfSpawn;
				TimeDelay = _timeDelay;
			}
		}

		private List<AlienSpawnData> spawnData;

		protected override void InitGame()
		{
			base.InitGame();

			// Two spawns plus one per two difficulty levels, capped at five, e.g. difficulty 3
			// gives 3.5, truncated to 3.
			numSpawns = (int)Mathf.Min(2 + GameStateManager.Instance.Difficulty * 0.5f, 5);

			// Make sure all spots hidden
			foreach (SpacePhotographyAlien alienSpot in alienSpots)
			{
				alienSpot.Hide();
			}

			timeBetweenSpawns.UpdateScaling( GameStateManager.Instance.Difficulty );
			activeTime.UpdateScaling( GameStateManager.Instance.Difficulty );
			introTime.UpdateScaling( GameStateManager.Instance.Difficulty );

			// Get spawn data at the beginning of each instance
			spawnData = new List<AlienSpawnData>();

			float lastSpawnTime = 0;
			// The first spawn comes at introTime and later ones timeBetweenSpawns apart. E.g.
			// intro 1, gap 2, active 2 and three spawns give times 1, 3 and 5, and a game time of
			// 5 + 2 + 1 = 8 s.
			for(int i = 0; i < numSpawns; i++)
			{
				// The random display duration is stored with each spawn and passed to Show.
				float timeDelay = Random.Range(0.5f, activeTime.CurrentVal);
				float timeOfNextSpawn = timeBetweenSpawns.CurrentVal + lastSpawnTime;

				// Give some initial leeway
				if (i == 0)
				{ 
					timeOfNextSpawn = introTime.CurrentVal;
				}

				spawnData.Add(new AlienSpawnData(timeOfNextSpawn, timeDelay));
				lastSpawnTime = timeOfNextSpawn;

				gameTime = lastSpawnTime + activeTime.CurrentVal + 1f;
			}
		}

		protected override void StartGame()
		{
			base.StartGame();

			cameraRandomTarget.Play();
		}

		public override void UpdateGamePlay()
		{
			base.UpdateGamePlay();

			if (Input.GetMouseButtonDown(0) && !ExtensionMethods.IsOverUI())
			{
				snapImage.Snap();

				AudioController.Play ("Photography_Shutter");
			}

			// Only the head of the schedule is checked, so at most one alien spawns per frame.
			if (spawnData. IsValidIndex(0) && TimeSinceGameStarted > spawnData[0].TimeOfSpawn)
			{
				SpawnRandomAlien();
			}
		}

		private void SpawnRandomAlien()
		{
			// With no spots left, the scheduled entry is not consumed and stays at the head.
			if (!alienSpots.IsValidIndex(0))
			{
				return;
			}

			// Spawn an alien from the given list
			SpacePhotographyAlien alien = alienSpots.RemoveRandomInList();
			alien.Show(spawnData[0].TimeDelay);

			spawnData.RemoveAt(0);
		}

		protected override void OnPostGameDelay(bool success)
		{
			base.OnPostGameDelay(success);

			cameraRandomTarget.Stop();
		}

		public void AlienClicked()
		{
			// For now, victory is hitting any alien
			GameSucceeded();
		}

		protected override bool TimeUpWasGameWon()
		{
			return false;
		}

		public override float GetGameTime()
		{
			return gameTime;
		}
	}
}
