/*
 * Completes when enough card definitions match the definition's set filter and, if required, are
 * unlocked; the count is rechecked whenever a card is unlocked.
 */
using BELMEZA;
using UnityEngine;

public class CardAchievement : Achievement
{
    public readonly CardAchievementDef def;

    public CardAchievement(Achievements achievements, CardAchievementDef def) : base(achievements, def)
    {
        this.def = def;
    }

    public override void Listen()
    {
        if (IsComplete())
        {
            return;
        }

        Observers.system.Listen<SystemObserver.CardUnlocked>(this, (ev) =>
        {
            TryComplete();
        });
    }

    public override float GetProgress()
    {
        if (achievements.IsComplete(this))
            return 1;
        // Progress is matching cards divided by def.count, and reqSet None matches any set. For
        // example, 3 matching cards with a count of 5 give 0.6.
        int counter = 0;
        foreach (var card in Defs.cards.defsList)
        {
            if (def.reqSet != CardSetType.None && def.reqSet != card.setType)
            {
                continue;
            }
            if (def.reqUnlock && !Unlockables.cards.IsUnlocked(card, def.daily))
            {
                continue;
            }

            counter++;
        }
        return ((float)counter) / def.count;
    }
}
