/*
 * Completes once enough character definitions pass the theme, map-interaction and unlock filters
 * the definition asks for. It rechecks whenever a character is unlocked or a map character
 * interaction occurs.
 */
using UnityEngine;

public class CharacterAchievement : Achievement
{
    public readonly CharacterAchievementDef def;

    public CharacterAchievement(Achievements achievements, CharacterAchievementDef def) : base(achievements, def)
    {
        this.def = def;
    }

    public override void Listen()
    {
        if (IsComplete())
        {
            return;
        }

        Observers.system.Listen<SystemObserver.CharacterUnlocked>(this, (ev) =>
        {
            TryComplete();
        });

        Observers.game.Listen<GameObserver.MapCharacterInteraction>(this, (ev) =>
        {
            TryComplete();
        });
    }

    public override float GetProgress()
    {
        if (achievements.IsComplete(this))
            return 1;
        // Progress is matching characters divided by def.count, with reqTheme None matching any
        // theme; for example, 2 matches of 4 required give 0.5. The definition's daily flag is
        // passed to the unlock and interaction checks.
        int counter = 0;
        foreach (var character in Defs.characters.defsList)
        {
            if (def.reqTheme != CharacterThemeType.None && def.reqTheme != character.theme)
            {
                continue;
            }
            if (def.reqMapInteraction && !Unlockables.character.HasMapInteraction(character, def.daily))
            {
                continue;
            }
            if (def.reqUnlock && !Unlockables.character.IsUnlocked(character, def.daily))
            {
                continue;
            }

            counter++;
        }
        return ((float)counter) / def.count;
    }
}
