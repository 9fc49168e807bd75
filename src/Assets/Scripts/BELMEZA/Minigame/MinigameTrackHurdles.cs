/*
 * Runs a hurdle-jumping minigame. InitGame scales speed and jump strength by difficulty, places a
 * row of hurdles, and derives the game time from the run length. The character stays still until
 * StartGame gives it speed and gravity. The character's death fails the game and reaching the end
 * of the time wins. Either outcome stops camera tracking and recentres the camera.
 */
using UnityEngine;

namespace BELMEZA.Minigame
{
	public class MinigameTrackHurdles : MiniGame
	{
		[SerializeField, Header("Minigame Hurdles")]
		private HurdleCharacter hurdleCharacter;

		[SerializeField]
		private GameObject trackHurdlePrefab;

		[SerializeField]
		private Utility.ScaledFloat characterSpeed;

		[SerializeField]
		private Utility.ScaledFloat jumpStrength;

		[SerializeField]
		private float firstHurdleBuffer;

		[SerializeField]
		private float spaceBetweenHurdles;

		[SerializeField]
		private float groundY;

		[SerializeField]
		private Transform spawnTrans;

		[SerializeField]
		private TouchCamera touchCamera;

	    private int hurdleCount;

		private float gameTime;

		protected override void InitGame()
		{
			base.InitGame();

			characterSpeed.UpdateScaling( GameStateManager.Instance.Difficulty );
			jumpStrength.UpdateScaling( GameStateManager.Instance.Difficulty );

			hurdleCharacter.SetAnimSpeed( characterSpeed.CurrentVal );
			hurdleCharacter.Init(0f, 0f);

			// Create track of hurdles - Scaling needs to be scaled proportional with character speed for each to be passable
			hurdleCount = (int)Mathf.Min(2 + Mathf.Floor( GameStateManager.Instance.Difficulty * 0.5f ), 4);
			// The time to cover firstHurdleBuffer plus one spacing per hurdle, which ends one
			// spacing past the last hurdle. E.g. buffer 5, spacing 10, speed 5 and three hurdles
			// give 1 + 6 = 7 s.
			gameTime = hurdleCount * (spaceBetweenHurdles / characterSpeed.CurrentVal) + firstHurdleBuffer/characterSpeed.CurrentVal;


	        hurdleCharacter.DiedDelegate += GameFailed;

	        CreateTrack();
		}

		protected override void StartGame()
		{
			base.StartGame();

			// Gravity falls as speed rises: speed 10 gives (25 - 5) * 3 / 30 = 2, and it reaches
			// zero at speed 50.
			float gravity = (250f / characterSpeed.CurrentVal - 5f) * 3f;
			gravity /= 30;

			hurdleCharacter.Init( characterSpeed.CurrentVal, gravity );
		}

		private void CreateTrack()
		{
			for( int i = 0; i < hurdleCount; i++ )
			{
				// Hurdle i sits at x = firstHurdleBuffer + i * spaceBetweenHurdles on groundY,
				// parented to spawnTrans.
				Instantiate(trackHurdlePrefab, new Vector3(spaceBetweenHurdles * i + firstHurdleBuffer, groundY,0),Quaternion.identity, spawnTrans);
			}
		}

		public override float GetGameTime()
		{
			return gameTime;
		}

		protected override bool TimeUpWasGameWon()
		{
			return true;
		}

		public override int GetScore()
		{
			return bIsVictory ? GetDefaultScore() : 0;
		}

		protected override void GameSucceeded()
		{
			base.GameSucceeded();

			touchCamera.GetComponent<TrackObject2D>().enabled = false;
			touchCamera.transform.position = new Vector3(0,0,touchCamera.transform.position.z);
		}

		protected override void GameFailed()
		{
			base.GameFailed();

			touchCamera.GetComponent<TrackObject2D>().enabled = false;
			touchCamera.transform.position = new Vector3(0,0,touchCamera.transform.position.z);
		}
	}
}
