/*
 * Runs a painting minigame that succeeds once ObjectTouched has been called as many times as there
 * are touchableObjects. On success or failure, it hides every draw texture.
 */
using UnityEngine;
using BELMEZA.Utility;
using GAF.Extensions;

namespace BELMEZA.Minigame
{
    public class MinigameTrackShoelace : MinigameDrawTextureBase
    {
        [Header("Shoelace - Hierarchy")]
        [SerializeField]
        TouchableObject[] touchableObjects;

        int numObjectsTouched;



        override protected bool CheckComplete()
        {
            // Only the array's length is used, as the number of touches needed.
            return this.numObjectsTouched == this.touchableObjects.Length;
        }

		protected override void GameSucceeded()
		{
			base.GameSucceeded();

			for (int i = 0; i < this.drawTextures.Length; i++)
			{
				this.drawTextures[i].gameObject.SetActive(false);
			}
		}

		protected override void GameFailed()
		{
			base.GameFailed();

			for (int i = 0; i < this.drawTextures.Length; i++)
			{
				this.drawTextures[i].gameObject.SetActive(false);
			}
		}

		public void ObjectTouched()
        {
            this.numObjectsTouched++;
        }
    }
}
