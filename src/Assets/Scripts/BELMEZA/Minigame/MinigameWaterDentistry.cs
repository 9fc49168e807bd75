/*
 * Runs a brushing minigame built on the painting base. It succeeds when the first draw texture
 * reports it is fully erased, and it starts and stops a brush sound with the press.
 */
using UnityEngine;
using GAF.Core;
using BELMEZA.Utility;
using GAF.Extensions;

namespace BELMEZA.Minigame
{
    public class MinigameWaterDentistry : MinigameDrawTextureBase
    {
		public override void UpdateGamePlay()
		{
			base.UpdateGamePlay();

			if (Input.GetMouseButtonDown(0) && !ExtensionMethods.IsOverUI())
			{
				// Presses that start over UI do not start the sound. Releases always stop it.
				AudioController.Play("Whale_Brush");
			}
			else if (Input.GetMouseButtonUp(0))
			{
				AudioController.Stop("Whale_Brush");
			}
		}

		protected override void OnPostGameDelay(bool success)
		{
			base.OnPostGameDelay(success);
			// Stops the brush sound, which keeps playing if the game ends while the button is
			// still held.
			AudioController.Stop("Whale_Brush");
		}

		override protected bool CheckComplete()
        {
            // drawTextures[0] must be a DrawTextureErase, otherwise the cast throws.
            return ((DrawTextureErase) this.drawTextures[0]).IsErased();
        }
    }
}
