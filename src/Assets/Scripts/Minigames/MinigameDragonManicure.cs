/*
 * Reports completion only when every draw texture, each cast to DrawTextureErase, says it is
 * erased; a texture of any other type makes the cast throw.
 */
using UnityEngine;

namespace BELMEZA.Minigame
{
    public class MinigameDragonManicure : MinigameDrawTextureBase
    {
        protected override bool CheckComplete()
        {
            for (int i = 0; i < drawTextures.Length; i++)
            {
                DrawTextureErase texture = (DrawTextureErase)drawTextures[i];

                if (!texture.IsErased())
                {
                    return false;
                }
            }

            return true;
        }
    }
}
