/*
 * Runs a tanning minigame. InitGame scales the timings by difficulty and derives the total game
 * time. It then gives each TanningCharacter a delay and a distinct tan rate, drawn without
 * replacement from four evenly spaced speeds. At lower difficulty, one character from a configured
 * set of indices is hidden and skipped for the rest of the round. UpdateGamePlay advances every
 * active character each frame. The game is won once none is burning and all are perfectly tanned,
 * and lost once two or more burn in the same frame.
 */
using UnityEngine;
using System.Collections.Generic;

namespace BELMEZA.Minigame
{
	public class MiniGameRioTanning : MiniGame
	{
		[SerializeField, Header("Tanning - Hierarchy")]
		private TanningCharacter[] characters = null;
	    internal bool characterBurned;

		[SerializeField, Header("Tanning - Gameplay Tuning")]
		private Utility.ScaledFloat tanDelay = new Utility.ScaledFloat(0.5f, 0f, 0f);

		[SerializeField]
		private Utility.ScaledFloat baseTanSpeeds = new Utility.ScaledFloat(3f, 1f, 0.33333f);

		[SerializeField]
		private Utility.ScaledFloat tanOffsetSpeeds = new Utility.ScaledFloat(1.5f, 1f, 0.5f);

		[SerializeField, Header("Tanning - Extra character for higher difficulty")]
		private int extraCharsDifficulty = 2;

		[SerializeField]
		private int[] extraCharsIndices = new int[] { 1, 2 };

		private bool extraCharacterDisabled;
		private int extraCharacterIndex;

		protected override void InitGame()
		{
			base.InitGame();

		    characterBurned = false;

		    tanDelay.UpdateScaling( GameStateManager.Instance.Difficulty );
			baseTanSpeeds.UpdateScaling( GameStateManager.Instance.Difficulty );
			tanOffsetSpeeds.UpdateScaling( GameStateManager.Instance.Difficulty );

			// Game time grows with the fastest configured speed, e.g. base 3 plus offset 1.5 gives
			// 4.5 * 3.6 + 0.75 = 16.95 s. From, to and limit are all set to this value before
			// scaling.
			TotalGameTime.fromVal = TotalGameTime.toVal = TotalGameTime.limit = (baseTanSpeeds.CurrentVal + tanOffsetSpeeds.CurrentVal)*3.6f + 0.75f;
			TotalGameTime.UpdateScaling( GameStateManager.Instance.Difficulty );

			// Four speeds spaced in thirds of the offset from base to base + offset, e.g. 3, 3.5,
			// 4 and 4.5, each inverted into the rate passed to Init.
			List<float> speedValues = new List<float>();
			speedValues.Add(baseTanSpeeds.CurrentVal);
			speedValues.Add(baseTanSpeeds.CurrentVal + tanOffsetSpeeds.CurrentVal * 0.3333333f);
			speedValues.Add(baseTanSpeeds.CurrentVal + tanOffsetSpeeds.CurrentVal * 0.6666666f);
			speedValues.Add (baseTanSpeeds.CurrentVal + tanOffsetSpeeds.CurrentVal);

			for( int i = 0; i < characters.Length; i++ )
			{
				// Pick random range for each character. 
				int index = UnityEngine.Random.Range(0, speedValues.Count);

				// Give it a little extra delay.
				characters[i].Init( tanDelay.CurrentVal, 1/speedValues[index] ); 

				// Removing the drawn speed keeps every character's rate distinct. With more than
				// four characters the list would be empty and indexing it would throw.
				speedValues.RemoveAt (index);
			}

			// Is the extra character active?
			extraCharacterDisabled = GameStateManager.Instance.Difficulty < extraCharsDifficulty;

			// The hidden character was still initialised above. UpdateGamePlay skips it by
			// comparing against the same stored index.
			if( extraCharacterDisabled )
			{
				extraCharacterIndex = extraCharsIndices[Random.Range(0, extraCharsIndices.Length)];
				characters[extraCharacterIndex].gameObject.SetActive(false);
			}
		}

		public override void UpdateGamePlay()
		{
			base.UpdateGamePlay();

		    bool bSuccess = true;
		    int numBurning = 0;

		    for( int i = 0; i < characters.Length; i++ )
			{
				if( extraCharacterDisabled && i == extraCharacterIndex )
				{
					continue;
				}

				TanningCharacter character = characters[i];

                if (character.UpdateTanning() == TanningCharacter.States.Burning)
		        {
		            numBurning++;
                    bSuccess = false;
		        }
                else
                {
		            bSuccess &= character.isPerfectlyTanned;
                }
            }

            // One burning character only blocks success; failure needs at least two burning in the
            // same frame.
            if (numBurning > 1)
            {
                GameFailed();
            }

			if( bSuccess )
			{
				GameSucceeded();
			}
		}
	}
}
