/*
 * Tracks a stored highscore against the definition's target score and rechecks it after each new
 * round minigame score.
 */
using UnityEngine;

public class HighscoreAchievement : Achievement
{
    public readonly HighscoreAchievementDef def;

    public HighscoreAchievement(Achievements achievements, HighscoreAchievementDef def) : base(achievements, def)
    {
        this.def = def;
    }

    public override void Listen()
    {
        if (IsComplete())
        {
            return;
        }

        Observers.game.Listen<GameObserver.NewRoundMinigameScore>(this, (ev) =>
        {
            TryComplete();
        });
    }

    public override float GetProgress()
    {
        if (achievements.IsComplete(this))
            return 1;
        int score;
        bool hasScore;
        // With neither a minigame nor a station set, the round highscore is read. With only a
        // station set, the station highscore is read. Otherwise the round-and-minigame highscore
        // is read.
        if(def.minigameType == BELMEZA.Minigame.MinigameType.None && def.stationType == StationType.None)
            hasScore = SaveState.GetRoundHighscore(def.daily, def.roundType, out score);
        else if (def.minigameType == BELMEZA.Minigame.MinigameType.None && def.stationType != StationType.None)
            hasScore = SaveState.GetStationHighscore(def.daily, def.stationType, out score);
        else
            hasScore = SaveState.GetRoundMinigameHighscore(def.daily, def.roundType, def.minigameType, out score);
        // A target of zero or less completes on any recorded score; otherwise progress is clamped,
        // so a score of 750 against 1000 gives 0.75.
        if (def.score <= 0)
            return hasScore ? 1f : 0f;
        return Mathf.Clamp01(((float)score) / def.score);
    }

    public override object[] GetDescLocaleContext()
    {
        return new object[] { def.score };
    }
}
