/*
 * Uses the draw-path gameplay of MinigameDrawPathBase unchanged.
 */
using UnityEngine;
using BELMEZA.Utility;
using GAF.Extensions;

namespace BELMEZA.Minigame
{    
    public class MinigameExtremeVolcano : MinigameDrawPathBase
    {

    }
}
