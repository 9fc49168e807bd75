/*
 * Runs a pick-the-rock minigame. InitGame hooks every rock's click to OnClicked and hides a bug
 * under one random rock. Clicking that rock wins and clicking any other loses. Time-up also loses,
 * and one of two defeat animations is picked at random.
 */
using UnityEngine;
using BELMEZA.Utility;
using GAF.Extensions;

namespace BELMEZA.Minigame
{
    public class MinigameOutdoorsForaging : MiniGame
    {
        [Header("Foraging Minigame")]
        [SerializeField]
        ForagingRock[] rocks;

        [SerializeField]
        TouchCamera touchCamera;

        protected override void InitGame()
        {
            base.InitGame();

            foreach (ForagingRock rock in this.rocks)
			{
                rock.OnClickedDelegate += OnClicked;
                rock.touchCamera = this.touchCamera;
                // Every flag is cleared first, so exactly one rock holds the bug after the next
                // line.
                rock.ContainsBug = false;
            }

            ForagingRock rockToSetBug = rocks.GetRandomInArray();
            rockToSetBug.ContainsBug = true;
		}



		protected override int SelectDefeatAnim()
		{
            int animSelect;
            float randVal = Random.Range(0.0f, 1.0f);
            // randVal lies in [0, 1], so animation 1 is chosen about 40% of the time and animation
            // 0 about 60%.
            if (randVal >= 0.6f)
            {
                animSelect = 1;
            }
            else
            {
                animSelect = 0;
            }

            return animSelect;
		}

		protected override bool TimeUpWasGameWon()
		{
			return false;
		}

		private void OnClicked(ForagingRock rock)
		{
			if (rock.ContainsBug)
			{
				this.GameSucceeded();
			}
			else
			{
				this.GameFailed();
			}
		}
	}
}
