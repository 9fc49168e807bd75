/*
 * Runs a plucking minigame. It disables random polyps until the difficulty-scaled count remains,
 * spawns an alien at the pointer each time a polyp is plucked, and succeeds once every remaining
 * polyp reports complete. Running out of time counts as a loss.
 */
using UnityEngine;
using System.Collections.Generic;

namespace BELMEZA.Minigame
{
	public class MinigameSpaceExtraction : MiniGame
	{
		[SerializeField] private ExtractionAlien alienPrefab;
		[SerializeField] List<PluckableObject> polyps;
		[SerializeField] Transform spawnTrans;
		[SerializeField] TouchCamera touchCamera;
		[SerializeField] BELMEZA.Utility.ScaledFloat numSpawns;

		protected override void InitGame ()
		{
			base.InitGame ();
            // remove polyps based on difficulty
            numSpawns.UpdateScaling(GameStateManager.Instance.Difficulty);
			// The cast truncates after subtracting: 8 polyps with numSpawns 5.6 gives 2.4, so two
			// are removed.
			int numToRemove = (int)(polyps.Count - numSpawns.CurrentVal);
			for(int i = 0; i < numToRemove; i++)
			{
				polyps.RemoveRandomInList().gameObject.SetActive(false);
			}
			foreach(PluckableObject p in polyps)
			{
				p.OnPluckedDelegate += OnPlucked;
			}
		}

		protected void OnPlucked(PluckableObject _plucked)
		{
			if(!_plucked)return;
			// The pointer's screen position is converted to world space and flattened to z = 0.
			Vector3 spawnPos = touchCamera.Get3DPos(Input.mousePosition);
			spawnPos.z = 0f;
			ExtractionAlien alien = Instantiate(alienPrefab, spawnPos, Quaternion.identity, spawnTrans);
			alien.touchCam = touchCamera;
			CheckVictory();
		}

		void CheckVictory()
		{
			foreach(PluckableObject p in polyps)
			{
				// Any incomplete polyp ends the check, so success needs all remaining polyps done.
				if(!p.IsComplete())return;
			}
			GameSucceeded();
		}

		protected override bool TimeUpWasGameWon ()
		{
			return false;
		}
	}
}
