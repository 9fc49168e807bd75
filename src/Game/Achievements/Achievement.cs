/*
 * Base class for one achievement instance tied to its definition; completion and claim state live
 * in the Achievements owner and its saves, not in the instance. Subclasses register event handlers
 * in Listen and override GetProgress. TryComplete completes the achievement once progress reaches
 * 1, and Complete then removes the observers registered under the instance.
 */
using BELMEZA;
using UnityEngine;

public abstract class Achievement
{
    protected readonly Achievements achievements;
    public readonly AchievementDef def;

    /// <summary>
    /// Looked up through the global Unlockables.achievements saves rather than through the
    /// achievements field.
    /// </summary>
    public AchievementSaves.RootSave.AchievementSave saveData { get { return Unlockables.achievements.saves.GetSave(this); } }

    public abstract void Listen();

    public Achievement(Achievements achievements, AchievementDef def)
    {
        this.achievements = achievements;
        this.def = def;
    }

    /// <summary>
    /// Default progress is all or nothing: 1 once the owner reports the achievement complete,
    /// otherwise 0.
    /// </summary>
    public virtual float GetProgress()
    {
        if (achievements.IsComplete(this))
            return 1;
        return 0;
    }

    public virtual void Dispose()
    {
        Observers.RemoveAll(this);
    }

    public virtual bool IsComplete()
    {
        return GetProgress() >= 1;
    }

    public bool TryComplete()
    {
        if (IsComplete())
        {
            Complete();
            return true;
        }
        return false;
    }

    protected void Complete()
    {
        if (achievements.IsComplete(this))
        {
            return;
        }
        achievements.Complete(this);
        Observers.RemoveAll(this);
    }

    public void Claim()
    {
        achievements.Claim(this);
    }

    public bool IsClaimed()
    {
        return achievements.IsClaimed(this);
    }
    
    public bool CanClaim()
    {
        return achievements.CanClaim(this);
    }

    public string GetDescLocale()
    {
        return GetDescLocaleWithContext(GetDescLocaleContext());
    }

    /// <summary>
    /// Returns null by default, so the localized description gets no format arguments.
    /// </summary>
    public virtual object[] GetDescLocaleContext()
    {
        return null;
    }

    protected string GetDescLocaleWithContext(params object[] context)
    {
        return LocManager.Instance.Get(LocManager.Categories.Achievements, def.GetDescLocaleId(), context);
    }
}
