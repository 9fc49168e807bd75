/*
 * Data holders: MinigameSet pairs a list of minigame definitions with an order, and
 * RoundStartParams bundles a round's settings with MinigameManager callback delegates.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BELMEZA.Minigame
{
public class MinigameSet
{
    public List<MinigameDef> minigames;
    public MinigameOrder order;
}

public class RoundStartParams
{
    public RoundType roundType;
    public MinigameType minigameType;
    public bool singleMinigameRound;
    public MinigameSet minigameSet;
    public MinigameManager.OnMinigameFinishedF onMinigameFinished;
    public MinigameManager.OnPauseExitF onPauseExit;
    public MinigameManager.OnMinigameLoadedF onMinigameLoaded;
}
}
