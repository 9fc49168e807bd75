/*
 * Runs a timed-tap minigame in which a KumbayaIndicator shows rings that the player must tap.
 * InitGame scales ring timing by difficulty, picks a music track and a matching animation speed,
 * sets how many rings to show, and subscribes to the indicator's success, fail and timeout events.
 * UpdateGamePlay shows the next ring once the indicator is idle and the delay has passed. A
 * successful tap plays the jump and restarts the delay. A miss or a timeout sets a flag that fails
 * the game on the next update, and lasting until time runs out counts as a win.
 */
using UnityEngine;

namespace BELMEZA.Minigame
{
	public class MinigameRioCapoeria : MiniGame
	{
		[SerializeField]
		private Animator gameAnim;

		// Indicator
		[SerializeField]
		private KumbayaIndicator indicator;

		// How long until next ring pops
		[SerializeField]
		private Utility.ScaledFloat ringDelay;

		// How long a ring is active
		[SerializeField]
		private Utility.ScaledFloat ringTime;

		[SerializeField]
		private string[] musicArray;

		private int speed;

		[SerializeField]
		private TouchCamera touchCamera;

		// how long to wait to click the ring
		private float clickTime;

		// In case player needs to click after stopping, then start the indicator countdown a little early
		private float extraTime;

		private float playbackSpeedFactor;

		// The next time we're showing an indicator
		private float timeOfNextRing;

		// How many jumps before we're done
		private float totalCount;
		private float currentCount;

		private bool failed;

		protected override void InitGame()
		{
			base.InitGame();

			ringDelay.UpdateScaling( GameStateManager.Instance.Difficulty );
			ringTime.UpdateScaling( GameStateManager.Instance.Difficulty );

			// Max keeps the subtracted term at least 2, so clickTime never exceeds 2/15 of a
			// second. extraTime shrinks as difficulty rises and reaches zero once twice the
			// difficulty hits 4.
			clickTime = (4 - Mathf.Max(GameStateManager.Instance.Difficulty / 4, 2)) / 15;
			extraTime = (4 - Mathf.Min(GameStateManager.Instance.Difficulty * 2, 4)) / 15;

			int songCount = musicArray.Length;
			// Clamped to the last index, so higher difficulties reuse the final track.
			speed = Mathf.Min((int)GameStateManager.Instance.Difficulty, songCount - 1);
			AudioController.Play(musicArray[speed]);

			// Speed is at most songCount - 1, so the factor stays below 1.5555556, e.g. four songs
			// and speed 2 give 1.2777778.
			playbackSpeedFactor = Mathf.Lerp(1, 1.5555556f, speed / (float)songCount);
			gameAnim.speed = playbackSpeedFactor;

			// # of jumps: 2 + up to 2 more with difficulty
			totalCount = 2 + Mathf.Min(Mathf.FloorToInt(GameStateManager.Instance.Difficulty / 2), 2);

			indicator.touchCamera = this.touchCamera;

			indicator.OnSuccessDelegate += OnSuccessTap;
			indicator.OnFailDelegate += OnFailTap;
			// A timeout is handled exactly like a wrong tap.
			indicator.OnTimedOutDelegate += OnFailTap;
		}

		public override float GetGameTime()
		{
			// Each ring budgets its delay, active time, click and extra windows plus 170/300 s,
			// all multiplied by the ring count.
			return (ringDelay.CurrentVal + ringTime.CurrentVal + clickTime + extraTime + (170f/300f)) * totalCount;
		}

		protected override void StartGame()
		{
			base.StartGame();

			gameAnim.Play("Idle", 0, 0.1f);

			timeOfNextRing = Time.fixedTime + ringDelay.CurrentVal;
		}

		public override void UpdateGamePlay()
		{
			base.UpdateGamePlay();

			if (failed)
			{
				gameAnim.SetBool("Failed", true);
				GameFailed();
				return;
			}

			// currentCount is raised when a ring is shown, so no ring appears after totalCount.
			if (!indicator.IsCountingDown && Time.fixedTime > timeOfNextRing && currentCount < totalCount)
			{
				ShowIndicator();
			}
		}

		void OnDestroy()
		{
			AudioController.Stop(musicArray[speed]);
		}

		public void ShowIndicator()
		{
			currentCount++;
			indicator.Show( ringTime.CurrentVal, clickTime, extraTime );
		}

		protected override bool TimeUpWasGameWon()
		{
			return true;
		}

		private void OnSuccessTap( KumbayaIndicator indicator )
		{
			gameAnim.SetTrigger("Jump");
			AudioController.Play ("Capoeira_Jump");
			AudioController.Play("Capoeira_Attack");
			AudioController.Play("UI_Select");
			timeOfNextRing = Time.fixedTime + ringDelay.CurrentVal;
		}

		private void OnFailTap( KumbayaIndicator indicator )
		{
			// Only sets the flag, so failure is acted on in the next UpdateGamePlay.
			failed = true;
		}

		public override int GetScore()
		{
			return bIsVictory ? GetDefaultScore() : 0;
		}
	}
}
