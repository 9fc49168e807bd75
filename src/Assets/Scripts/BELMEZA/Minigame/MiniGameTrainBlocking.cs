/*
 * Runs a train-blocking minigame. InitGame picks how many characters take part from
 * SafetyDifficulty and hides the rest at random. Each call to CharacterTouched counts one moved
 * character, and the game is won when every active one has moved. Success and failure each fire a
 * matching trigger on the train animator, and a win scores more the sooner it comes.
 */
using UnityEngine;
using System.Collections.Generic;

namespace BELMEZA.Minigame
{
    public class MiniGameTrainBlocking : MiniGame
    {
        [SerializeField, Header("Blocking - Hierarchy")]
        private GameObject[] characters = null;

        [SerializeField]
        private Animator trainAnim;

        private float gameTime;

        private int numCharactersActive,numCharactersMoved;

        protected override void InitGame()
        {
            base.InitGame();

            numCharactersMoved = 0;

            // The active count scales with SafetyDifficulty and is rounded to a whole number. If
            // it reaches the array length, no character is hidden.
            Utility.ScaledFloat characterRange = new Utility.ScaledFloat(1f, 3f, 3f); 
            characterRange.UpdateScaling( GameStateManager.Instance.SafetyDifficulty );

            numCharactersActive = Mathf.RoundToInt(characterRange.CurrentVal);

            // Disable any extra characters
            List<int> inds = new List<int>();
            for(int i = 0; i < characters.Length; ++i)
            {
                inds.Add(i);
            }

            int disable = characters.Length - numCharactersActive;
            for(int i = 0; i < disable; ++i)
            {
                // Drawing from a shrinking list of indices means each hidden character is a
                // different one.
                characters[ExtensionMethods.RemoveRandomInList(inds)].gameObject.SetActive(false);
            }

            TotalGameTime.UpdateScaling(GameStateManager.Instance.SafetyDifficulty);
            // Cached after scaling, so GetGameTime returns the SafetyDifficulty-scaled value.
            gameTime = TotalGameTime.CurrentVal;
        }

        public override float GetGameTime()
        {
           
            return gameTime;
        }

        public void CharacterTouched()
        {
            numCharactersMoved++;
            // Uses equality rather than >=, so touches after the winning one do not call
            // GameSucceeded again.
            if(numCharactersMoved == numCharactersActive)
            {
                GameSucceeded();
            }
        }

        protected override void GameSucceeded()
        {
            base.GameSucceeded();

            trainAnim.SetTrigger("Success");
        }

        protected override void GameFailed()
        {
            base.GameFailed();
            trainAnim.SetTrigger("Fail");
        }

		public override int GetScore()
		{
			// Award extra score for fast completion. 
			if( bIsVictory )
			{
			    // A win multiplies the default score by 1 plus the ratio of time remaining, e.g.
			    // 100 with half the time left gives 150.
			    float finishBonus = 1f + GetTimeRemainingRatio();
			    return Mathf.RoundToInt(GetDefaultScore() * finishBonus);
			}
            
		    return 0;
		}
    }
}
