/*
 * Completes once the star highscore for the definition's station reaches requiredStars, rechecked
 * after every finished minigame.
 */
using UnityEngine;

public class StarAchievement : Achievement
{
    public readonly StarAchievementDef def;

    public StarAchievement(Achievements achievements, StarAchievementDef def) : base(achievements, def)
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
            TryComplete();
        });
    }

    public override float GetProgress()
    {
        if (achievements.IsComplete(this))
            return 1;
        // The ratio is not clamped; for example, 2 of 3 required stars gives about 0.67.
        return ((float)Unlockables.station.GetStarsHighscore(def.station)) / def.requiredStars;
    }

    public override object[] GetDescLocaleContext()
    {
        return new object[] { def.requiredStars };
    }
}
