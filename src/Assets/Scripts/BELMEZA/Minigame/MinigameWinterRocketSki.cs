using UnityEngine;
using Random = UnityEngine.Random;
using BELMEZA.Utility;

namespace BELMEZA.Minigame
{
    /// <summary>
    /// Reuses the tap-sequence gameplay of MiniGameRioFootball and drives the player character's
    /// Animator: a Pattern integer taken from the selected difficulty at start, and Fail or Success
    /// triggers in the outros.
    /// </summary>
    public class MinigameWinterRocketSki : MiniGameRioFootball
    {
        [SerializeField] private Animator playerCharacter;
        
        protected override void StartGame()
        {
            base.StartGame();
            
            // selectedDifficulty was set in InitGame, so Pattern receives 0, 1 or 2.
            this.playerCharacter.SetInteger("Pattern", this.selectedDifficulty);
        }

        protected override void ShowOutroDefeat()
        {
          
            // These outros do not call the base versions. They fire the animator trigger and then
            // call BindUpNotifies themselves.
            this.playerCharacter.SetTrigger("Fail");
			this.BindUpNotifies();

		}

        protected override void ShowOutroVictory()
        {
          
            this.playerCharacter.SetTrigger("Success");
			this.BindUpNotifies();

		}
    }

}
