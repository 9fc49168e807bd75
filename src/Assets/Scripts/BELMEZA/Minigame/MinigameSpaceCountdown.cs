/*
 * Runs a countdown minigame. A label counts down to 0 over the scaled countdown time and beeps on
 * each change, and the player must press the button while it shows 0. ClickedButton wins at 0 and
 * fails at any other value, and running out of time is a loss. The outro and OnPlayerPressButton
 * then play the matching animations.
 */
using UnityEngine;
using UnityEngine.UI;

namespace BELMEZA.Minigame
{
	public class MinigameSpaceCountdown : MiniGame
	{
		[SerializeField]
		private GameObject countdownContainer;

		[SerializeField]
		private Animator playerAnim, shipAnim;

		[SerializeField]
		private Text countdownLabel;

		[SerializeField]
		private Text sadText;

		[SerializeField]
		private GameObject hudRoot;

		[SerializeField, Header("Countdown Minigame")]
		private Utility.ScaledFloat countdownTime = new Utility.ScaledFloat(5f, 2.3f, 1f);

		[SerializeField]
		private Utility.ScaledFloat graceTime = new Utility.ScaledFloat(0.5f, 0f, 0f);

		private float countdown;

		protected override void InitGame()
		{
			base.InitGame();

			countdownTime.UpdateScaling( GameStateManager.Instance.Difficulty );
			graceTime.UpdateScaling( GameStateManager.Instance.Difficulty );
			countdown = countdownTime.CurrentVal;
		}

		public int GetCountdownLeft()
		{
			// Maps the remaining fraction onto 0 to 11 and floors it, e.g. 2.5 s left of 5 s gives
			// 5.5, shown as 5. Lerp clamps, so the value stays 0 once the countdown goes negative.
			return Mathf.FloorToInt(Mathf.Lerp(0, 11, countdown / (countdownTime.CurrentVal)));
		}

		public override void UpdateGamePlay()
		{
			base.UpdateGamePlay();

			countdown -= Time.deltaTime;

			string lastLabel = countdownLabel.text;
			countdownLabel.text = string.Empty+GetCountdownLeft();

			// The text changes only when the whole number changes, so there is one beep per step,
			// with a distinct sound on reaching 0.
			if(lastLabel != countdownLabel.text)
			{
				if (GetCountdownLeft() == 0)
				{
					AudioController.Play("Commuter_BeepSeq_Last");
				}
				else
				{
					AudioController.Play("Commuter_BeepSeq_Single");
				}
			}
		}

	    protected override void ShowOutroVictory()
	    {
	        playerAnim.SetTrigger("Tap");
	    }

	    protected override void ShowOutroDefeat()
	    {
            playerAnim.SetTrigger("Tap");
        }

	    public void ClickedButton()
		{
			if( GetCountdownLeft() == 0 )
			{
				GameSucceeded();
			}
			else
			{
				GameFailed();
			}
		}

		protected override void GameFailed()
		{
			base.GameFailed();

			countdownLabel.gameObject.SetActive(false);
			sadText.gameObject.SetActive(true);
		}

		public void OnPlayerPressButton()
		{
			if( bIsVictory )
			{
				successAnims[0].SetActive(true);
				countdownContainer.SetActive(false);
				hudRoot.SetActive(false);

				BindUpNotifies();
			}
			else
			{
				shipAnim.SetTrigger("Fail");
			}
		}

		public override float GetGameTime()
		{
			// Grace time extends the game past the end of the countdown, leaving a window in which
			// 0 is shown and pressing wins.
			return countdownTime.CurrentVal + graceTime.CurrentVal;
		}

		protected override bool TimeUpWasGameWon()
		{
			return false;
		}
	}
}
