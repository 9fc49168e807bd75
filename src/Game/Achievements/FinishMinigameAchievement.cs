/*
 * Completes when a finished minigame's results match the definition: the right minigame, within
 * the time limit, and with the required win or loss outcome.
 */
using BELMEZA;
using UnityEngine;
using UnityEngine.Assertions;

public class FinishMinigameAchievement : Achievement
{
    public readonly FinishMinigameAchievementDef def;

    public FinishMinigameAchievement(Achievements achievements, FinishMinigameAchievementDef def) : base(achievements, def)
    {
        this.def = def;
    }

    public override void Listen()
    {
        if (IsComplete())
        {
            return;
        }

        Observers.game.Listen<GameObserver.MinigameComplete>(this, (ev) =>
        {
            if (ev.results == null)
            {
                return;
            }
            // An empty minigameId accepts any minigame, and a negative requiredTime disables the
            // duration limit; for example, a requiredTime of 60 rejects a run whose
            // gameplayDuration is 75.
            if (!string.IsNullOrEmpty(def.minigameId) && ev.results.def.id != def.minigameId)
            {
                return;
            }
            if (def.requiredTime >= 0 && ev.results.gameplayDuration > def.requiredTime)
            {
                return;
            }
            if (def.success != ev.results.won)
            {
                return;
            }
            Complete();
        });
    }

    public override object[] GetDescLocaleContext()
    {
        var minigame = Defs.minigames.Get(def.minigameId);
        string minigameName = minigame != null ? minigame.GetTitle() : string.Empty;
        // The argument order is fixed: id, success flag, required time, then title. The title is
        // empty if the minigame definition is missing.
        return new object[] { def.minigameId, def.success, def.requiredTime, minigameName };
    }
}
