/*
 * Completes on the first occurrence of the event type named by the definition. It listens on the
 * game, minigame or system observer chosen by the definition's category, and it has no partial
 * progress.
 */
using UnityEngine;

public class EventAchievement : Achievement
{
    public readonly EventAchievementDef def;

    public EventAchievement(Achievements achievements, EventAchievementDef def) : base(achievements, def)
    {
        this.def = def;
    }

	public override void Listen()
	{
        if (IsComplete())
        {
            return;
        }

        // Without an event type nothing is registered, so the achievement cannot complete from
        // events.
        if (def.nameType == null)
        {
            return;
        }
        switch (def.category)
        {
            case ObserverType.Game:
                Observers.game.Listen(def.nameType, this, OnEvent);
                break;
            case ObserverType.Minigame:
                Observers.minigame.Listen(def.nameType, this, OnEvent);
                break;
            case ObserverType.System:
                Observers.system.Listen(def.nameType, this, OnEvent);
                break;
            default:
                Debug.LogError(string.Format("unhandled observer type '{0}'", def.category));
                break;
        }
    }

    private void OnEvent(IEvent ev)
    {
        Complete();
    }
}
