/*
 * Completes after a required number of other achievements are complete. A daily definition counts
 * only dailies, and any other definition counts all active achievements. It rechecks on every
 * completion signal.
 */
using UnityEngine;

public class TotalAchievement : Achievement
{    
    public readonly TotalAchievementDef def;

    public TotalAchievement(Achievements achievements, TotalAchievementDef def) : base(achievements, def)
    {
        this.def = def;
    }

	public override void Listen()
	{
        if (IsComplete())
        {
            return;
        }

        Observers.system.Listen<SystemObserver.AchievementComplete>(this, (ev) =>
        {
            TryComplete();
        });
    }

	/// <summary>
	/// Skips itself, so with requiredTotalAchievements at 3, three other completed achievements in
	/// the list bring progress to 1.
	/// </summary>
	private int CountTotal()
	{
        int counter = 0;
        var list = def.daily ? achievements.dailyActiveList : achievements.allActiveList;
		foreach (var achievement in list)
		{
            if (achievement == this)
            {
                continue;
            }
            if (!achievements.IsComplete(achievement))
            {
                continue;
            }
            counter++;
		}
        return counter;
	}

    public override float GetProgress()
    {
        if (achievements.IsComplete(this))
            return 1;
        return ((float)CountTotal()) / def.requiredTotalAchievements;
    }

    public override object[] GetDescLocaleContext()
    {
        return new object[] { def.requiredTotalAchievements };
    }
}
