/*
 * After the base post-game delay step, sets the character animator's Success or Fail bool
 * according to bIsVictory.
 */
using UnityEngine;

namespace BELMEZA.Minigame
{
    public class MiniGameExtremeAnvil : MiniGameTapBase
    {

        protected override void OnPostGameDelay(bool success)
        {
            base.OnPostGameDelay(success);

            if (bIsVictory)
                charAnim.SetBool("Success", true);
            else
                charAnim.SetBool("Fail", true);
        }
    }
}
