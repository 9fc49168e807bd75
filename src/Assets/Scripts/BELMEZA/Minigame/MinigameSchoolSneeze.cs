/*
 * Drives the sneeze animation from the tap progress kept by MiniGameTapBase. On defeat it holds
 * the outro until the character's fail animation has played through.
 */
using UnityEngine;

namespace BELMEZA.Minigame
{
	public class MinigameSchoolSneeze : MiniGameTapBase
	{
		[SerializeField]
		private GameObject mainCharacter;

		[SerializeField]
		private Animator gameAnimator;

		private Animator gameCharacterAnimator;

		private bool playingDefeat;
		private float defeatDelayHack;

	    /// <summary>
	    /// Overridden empty, so this minigame shows no intro.
	    /// </summary>
	    protected override void ShowIntro()
	    {
	    }

	    protected override void InitGame()
		{
			base.InitGame();
		}

		protected override void StartGame()
		{
			base.StartGame();

			// Fetched here, so UpdateGamePlay relies on StartGame having run first.
			gameCharacterAnimator = mainCharacter.GetComponent<Animator>();
		}

		protected override void OnPostGameDelay( bool success )
		{
			gameAnimator.SetBool("Finished", true);
		   gameAnimator.SetBool("Success", success);

		    if (!success)
		    {
                playingDefeat = true;
                // The short delay lets the Fail trigger take effect before the current state's
                // normalizedTime is read.
                defeatDelayHack = 0.1f;
                gameCharacterAnimator.SetTrigger("Fail");
            }
		}

	    public override void PostGameDelayUpdate()
	    {
	        base.PostGameDelayUpdate();
	        defeatDelayHack -= Time.deltaTime;

	        if (playingDefeat && defeatDelayHack <= 0f)
	        {
	            // A normalizedTime above 1 outside a transition means the state has played through
	            // once.
	            if ((gameCharacterAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime > 1f) &&
	                !gameCharacterAnimator.IsInTransition(0))
	            {
	                ShowOutro();
	            }
	        }
	    }

        public override void UpdateGamePlay()
		{
			base.UpdateGamePlay();

			gameCharacterAnimator.SetFloat("SneezeAmount", progress);
		}
	}
}
