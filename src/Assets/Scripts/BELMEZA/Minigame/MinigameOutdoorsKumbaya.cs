/*
 * Runs a rhythm minigame where indicators appear at scripted times after the game starts, each
 * tied to the animator at the same array index. UpdateGamePlay takes the difficulty's tap schedule
 * from the front and shows one random hidden indicator per due time. Indicator callbacks then
 * drive the matching animator: success plays the tap, while failure or timeout plays a sound and
 * sets Fail. Reaching time-up counts as a win, and only a win scores.
 */
using BELMEZA.Utility;
using System;
using UnityEngine;

namespace BELMEZA.Minigame
{
	public class MinigameOutdoorsKumbaya : MiniGame
	{
        #region Fields
        [Header("Kumbaya Minigame")]
        [SerializeField]
        private Animator[] bunyipAnimators;
        [SerializeField]
        private KumbayaIndicator[] indicators;
        [SerializeField]
        private TouchCamera touchCamera;
        [SerializeField]
        private ScaledFloat totalIndicatorTime;
        [SerializeField]
        private ScaledFloat clickableTime;

        private System.Collections.Generic.List<float> tapTimes;
        #endregion

        #region Protected Methods
        protected override void InitGame ()
		{
			base.InitGame ();

			// Every indicator starts hidden and reports back through these delegates.
			foreach(KumbayaIndicator i in indicators)
			{
				i.gameObject.SetActive(false);
				i.OnSuccessDelegate += OnIndicatorSuccess;
				i.OnFailDelegate += OnIndicatorFailed;
                i.OnTimedOutDelegate += OnIndicatorTimedOut;
                i.touchCamera = touchCamera;
			}

			tapTimes = new System.Collections.Generic.List<float>();
			// Times are seconds since the game started, in ascending order, so UpdateGamePlay only
			// needs to check the front entry.
			GetTapTimes(ref tapTimes);
			totalIndicatorTime.UpdateScaling(GameStateManager.Instance.Difficulty);
			clickableTime.UpdateScaling(GameStateManager.Instance.Difficulty);
		}

		public override void UpdateGamePlay ()
		{
			base.UpdateGamePlay ();

			// At most one indicator spawns per frame; an overdue time is handled on the next
			// frame.
			if (tapTimes.Count > 0 && TimeSinceGameStarted > tapTimes [0])
			{
				SpawnRandomIndicator ();
				tapTimes.RemoveAt (0);
			}
		}
        #endregion

        #region Private Methods
        private void SpawnRandomIndicator()
		{
			System.Collections.Generic.List<KumbayaIndicator> potentialSpawns = new System.Collections.Generic.List<KumbayaIndicator>();
			foreach(KumbayaIndicator i in indicators)
			{
				// Already visible indicators are skipped, so an indicator is never shown twice at
				// once.
				if (i.gameObject.activeInHierarchy) continue;

				potentialSpawns.Add (i);
			}

			KumbayaIndicator toSpawn = potentialSpawns.GetRandomInList ();
			// Skips the spawn when no candidate was returned.
			if (toSpawn)
			{
				toSpawn.Show (totalIndicatorTime.CurrentVal, clickableTime.CurrentVal, 0.1f);
				OnIndicatorStarted (toSpawn);
			}
		}

		void OnIndicatorStarted(KumbayaIndicator indicator)
		{
			// The animator is looked up by the indicator's position. The index check skips
			// indicators that are not in the array or have no animator at that index.
			int index = Array.IndexOf (indicators, indicator);
			if (bunyipAnimators.IsValidIndex (index))
			{
				bunyipAnimators [index].SetBool ("TapStart", true);
			}
		}

		void OnIndicatorSuccess(KumbayaIndicator indicator)
		{
			int index = Array.IndexOf (indicators, indicator);
			if (bunyipAnimators.IsValidIndex (index)) 
			{
				bunyipAnimators [index].SetTrigger ("Tap");
				bunyipAnimators [index].SetBool ("TapStart", false);
			}
		}

		void OnIndicatorFailed(KumbayaIndicator indicator)
		{
			int index = Array.IndexOf (indicators, indicator);
			if (bunyipAnimators.IsValidIndex (index)) 
			{
                // Indicator 0 plays the guitar sound on failure; every other index plays the drum.
                if (index == 0)
                    AudioController.Play("Kumbaya_BadGuitar");
                else
                    AudioController.Play("Kumbaya_Drum");

				bunyipAnimators [index].SetBool ("Fail", true);
                bunyipAnimators[index].SetBool("TapStart", false);
            }
        }

        private void OnIndicatorTimedOut(KumbayaIndicator indicator)
        {
            int index = Array.IndexOf(indicators, indicator);
            if (bunyipAnimators.IsValidIndex(index))
            {
                if (index == 0)
                    AudioController.Play("Kumbaya_BadGuitar");
                else
                    AudioController.Play("Kumbaya_Drum");

                bunyipAnimators[index].SetBool("Fail", true);
                bunyipAnimators[index].SetBool("TapStart", false);
            }
        }

        protected override bool TimeUpWasGameWon ()
		{
			return true;
		}

		public override int GetScore (){
			return bIsVictory ? GetDefaultScore () : 0;
		}

		void GetTapTimes(ref System.Collections.Generic.List<float> times)
		{
			times.Clear ();
			// Difficulty 1 or less gives four taps, up to 3 gives five, up to 5 gives six, and
			// above that eight. Each schedule has one cluster from 3 s and another at 7 to 8 s.
			if (GameStateManager.Instance.Difficulty <= 1) {
				times.Add (3);
				times.Add (4);

				times.Add (7);
				times.Add (8);
			} else if (GameStateManager.Instance.Difficulty <= 3) {
				times.Add (3);
				times.Add (4);
				times.Add (5);

				times.Add (7);
				times.Add (8);
			} else if (GameStateManager.Instance.Difficulty <= 5) {
				times.Add (3);
				times.Add (3.5f);
				times.Add (4);

				times.Add (7);
				times.Add (7.5f);
				times.Add (8);
			} else {
				times.Add (3);
				times.Add (3.5f);
				times.Add (4);
				times.Add (5);
				times.Add (5.26666666666667f);

				times.Add (7f);
				times.Add (7.5f);
				times.Add (8);
			}
		}
        #endregion
    }
}
