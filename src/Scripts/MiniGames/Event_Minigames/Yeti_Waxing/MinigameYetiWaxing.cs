/*
 * Keeps three to five random wax strips by difficulty, hides the rest, and succeeds on the first
 * gameplay frame where every kept strip is complete.
 */
using UnityEngine;
using System.Collections.Generic;

namespace BELMEZA.Minigame
{
	public class MinigameYetiWaxing : MiniGame
	{
		[SerializeField] List<YetiWaxStrip> waxStrips;
		int numStrips;
		protected override void InitGame ()
		{
			base.InitGame ();
			int originalAmount = waxStrips.Count;
			// The cap is applied before truncation: difficulty 3 gives min(1.5, 2) = 1.5, cast to
			// 1, so 4 strips.
			numStrips = 3 + (int)Mathf.Min(GameStateManager.Instance.Difficulty * 0.5f, 2f);
			int toRemove = originalAmount - numStrips;
			for(int i = 0; i < toRemove; i++)
			{
				waxStrips.RemoveRandomInList().gameObject.SetActive(false);
			}
		}

		public override void UpdateGamePlay ()
		{
			base.UpdateGamePlay ();
			foreach(YetiWaxStrip strip in waxStrips)
			{
				if(!strip.IsComplete())return;
			}
			GameSucceeded();
		}
	}
}
