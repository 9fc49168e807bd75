/*
 * Runs a coffee minigame that succeeds once every completable control is done: the cup's spline
 * path, the crank, the slider and a difficulty-sized random subset of buttons. InitGame gathers
 * these as behaviour/completion pairs. UpdateGamePlay polls each pair, resets the crank or slider
 * frames to 0, disables every finished item, and calls GameSucceeded when none is incomplete. The
 * cup visual hides while the cup is dragged and reappears if a drag ends short of completion.
 */
using System.Collections.Generic;
using UnityEngine;
using BELMEZA.Minigame;

namespace BELMEZA.Minigame
{
	public class MinigameRioCoffee : MiniGame
	{

		[SerializeField] SplinePather coffeeCup;
		[SerializeField] GameObject coffeeCupVisual;

		[SerializeField] RotatableCircle crank;
		[SerializeField] SVGImporter.SVGFrameAnimator crankFrames;
		[SerializeField] SplinePather slider;
		[SerializeField] SVGImporter.SVGFrameAnimator sliderFrames;
		[SerializeField] List<RioCoffeeButton> buttons;

		[SerializeField] TouchCamera touchCamera;

		List<CompletionData> completables;

		private class CompletionData
		{

			public MonoBehaviour itemBehaviour;
			public ICompletable itemCompletion;

			public CompletionData (MonoBehaviour _behaviour, ICompletable _complatable)
			{
				itemBehaviour = _behaviour;
				itemCompletion = _complatable;
			}

			
		}

		protected override void InitGame ()
		{
			base.InitGame ();

			coffeeCup.OnDragStartDelegate += OnCoffeeCupDragged;
			coffeeCup.OnDragEndDelegate += OnCoffeeCupStopped;

			completables = new List<CompletionData> ();

			completables.Add (new CompletionData (coffeeCup, coffeeCup));
			completables.Add (new CompletionData (crank, crank));
			completables.Add (new CompletionData (slider, slider));


			InitButtons ();
		}

		private void InitButtons ()
		{
			// Button count is difficulty + 1, capped at 3; difficulty 0 keeps 1 button, and
			// difficulty 5 keeps 3.
			int buttonAmt = (int)Mathf.Min (GameStateManager.Instance.Difficulty + 1, 3);

			// Removed buttons are deactivated, so only the kept ones are added to completables and
			// must be pressed.
			while (buttons.Count > buttonAmt)
			{
				buttons.RemoveRandomInList<RioCoffeeButton> ().gameObject.SetActive (false);
			}

			foreach (RioCoffeeButton b in buttons)
			{
				completables.Add (new CompletionData (b, b));
			}
		}

		public override void UpdateGamePlay ()
		{
			base.UpdateGamePlay ();

			bool allComplete = true;
			for (int i = 0; i < completables.Count; i++)
			{
				if (completables [i].itemCompletion.IsComplete ())
				{
					if (completables [i].itemBehaviour == crank)
					{
						crankFrames.frameIndex = 0;
					}
					else if (completables [i].itemBehaviour == slider)
					{
						sliderFrames.frameIndex = 0;
					}

					completables [i].itemBehaviour.enabled = false;
				}
				else
				{
					allComplete = false;
				}
			}

			// The success check runs on every gameplay update, after every item has been polled in
			// the loop above.
			if (allComplete)
			{
				GameSucceeded ();
			}
		}

		private void OnCoffeeCupDragged ()
		{
			coffeeCupVisual.SetActive (false);
		}

		private void OnCoffeeCupStopped ()
		{
			if (!coffeeCup.IsComplete ())
			{
				coffeeCupVisual.SetActive (true);
			}
		}
	}

}
