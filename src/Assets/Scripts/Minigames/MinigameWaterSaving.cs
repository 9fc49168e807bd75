/*
 * Starts several swimmers with a difficulty-scaled speed and a random sideways offset, and
 * alternates their direction. The game fails when one of the swimmers calls back. That swimmer's
 * index picks the defeat animation and sound. Lasting until time runs out counts as a win.
 */
using UnityEngine;
using BELMEZA.Utility;

namespace BELMEZA.Minigame
{
	public class MinigameWaterSaving : MiniGame
	{
		[SerializeField]
		private float leftFlagPosX = -2f;
		
		[SerializeField]
		private float rightFlagPosX = 2f;
		
		[Header("Water Saving - Hierarchy")]
		
		[SerializeField]
		private WaterSavingCharacter[] characters;
		
		[Header("Water Saving - Tuning")]
		
		[SerializeField]
		private ScaledFloat swimMinOffset = new ScaledFloat(-0.2f, 0.45f, 0.3f);
		
		[SerializeField]
		private ScaledFloat swimMaxOffset = new ScaledFloat(-0.45f, 0.5f, 0.45f);
		
		[SerializeField]
		private ScaledFloat swimSpeed = new ScaledFloat(0.05f, 0.175f, 0.175f);
		
		private int defeatAnim;
		
		protected override void InitGame()
		{
            base.InitGame();
			
            swimMinOffset.UpdateScaling(GameStateManager.Instance.Difficulty);
            swimMaxOffset.UpdateScaling(GameStateManager.Instance.Difficulty);
            swimSpeed.UpdateScaling(GameStateManager.Instance.Difficulty);
			
			for (int i = 0; i < characters.Length; i++)
			{
                // Direction alternates by index parity, shifted by the frame count: on an even
                // frame swimmer 0 gets 1 and swimmer 1 gets -1, and on an odd frame the reverse.
                float flip = ((Time.frameCount + i) & 1) == 0 ? 1f : -1f;
				// The random t picks a point between the min and max offsets, and the offset is
				// flipped along with the speed.
				Vector3 offset = new Vector3(Mathf.LerpUnclamped(swimMinOffset.CurrentVal, swimMaxOffset.CurrentVal, Random.Range(0f, 1f)), 0f, 0f);
				characters[i].Init(this, swimSpeed.CurrentVal * flip, offset * flip, leftFlagPosX, rightFlagPosX);
			}
		}
		
		public void GameFailed(WaterSavingCharacter _character)
		{
			if (state != MinigameStates.InPlay) return; // another swimmer reached its flag on the same frame
			defeatAnim = -1;
			for (int i = 0; i < characters.Length; i++)
			{
				if (_character == characters[i])
				{
					defeatAnim = i;
					break;
				}
			}
			// A character not in the array throws here instead of leaving no defeat animation.
			if (defeatAnim < 0) { throw new UnityException("Couldn't set defeat anim for character matching '" + _character.name + "'"); }
			base.GameFailed();
		}
		
		protected override void ShowOutroDefeat()
		{
			base.ShowOutroDefeat();

			// Indexes 0 to 2 each have their own fail sound; any other index plays nothing.
			switch (defeatAnim)
			{
			case 0:
				AudioController.Play("LifeSaving_Fail_Bird");
				break;
			case 1:
				AudioController.Play("LifeSaving_Fail");
				break;
			case 2:
				AudioController.Play("LifeSaving_Fail_Shark");
				break;
			default:
				break;
			}
		}
		
		protected override int SelectDefeatAnim()
		{
			return defeatAnim;
		}
		
		protected override bool TimeUpWasGameWon()
		{
			return true;
		}
		
        public override int GetScore()
        {
            return (bIsVictory) ? GetDefaultScore() : 0;
        }
	}
}
