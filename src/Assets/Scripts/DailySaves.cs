/*
 * Turns the current Unix time into a day number, the seed, and compares it with the seed stored in
 * SaveState. When they differ it stores the new one and, on the next Unity update, clears daily
 * minigame progress, highscores, character bounties and cards. It also gives the start of the
 * current day window and the seconds left in it.
 */
using UnityEngine;

public class DailySaves : MonoBehaviour
{    
    /// <summary>
    /// Seconds in one day: 60 × 60 × 24 = 86400.
    /// </summary>
    public const int kDuration = 60 * 60 * 24;

    private const string kLastSeed = "last_daily_seed";
    
    public int lastSeed { get; private set; }
    public int currentSeed { get; private set; }

    DebugLogging logger;
    SaveState parent;
    
    public void Init(DebugLogging logger, SaveState parent)
    {
        this.logger = logger;
        this.parent = parent;

        UpdateSeed();
    }

    public void UpdateSeed()
    {        
        lastSeed = SaveState.GetInt(kLastSeed, 0);
        // Integer division, so every second in one UTC day gives the same seed; e.g. 172800 to
        // 259199 all give seed 2.
        currentSeed = (int)(Helpers.UnixSecondsNow() / kDuration);

        var did_transition = lastSeed != currentSeed;
        if (did_transition)
        {
            logger.Log(string.Format("another day, another daily seed. new: {0}, old: {1}", currentSeed, lastSeed));
            // The new seed is stored at once; when nothing was stored yet, the 0 default differs
            // from today's seed and counts as a change of day.
            SaveState.Save(kLastSeed, currentSeed);
            
            // The reset is deferred to the next Unity update instead of running inside UpdateSeed.
            UPS.Dispatcher.Instance.OnNextUnityUpdate(() =>
            {
                ClearAll();
            });
        }
        else
        {
            logger.Log(string.Format("current daily seed: {0}", currentSeed));
        }
    }

    public long GetStartTime()
    {
        return GetStartTime(Helpers.UnixSecondsNow());
    }

    // in seconds
    public long GetStartTime(long timestamp)
    {
        // Rounds down to a multiple of kDuration; e.g. 200000 gives 2 × 86400 = 172800.
        return timestamp / kDuration * kDuration;
    }

    public long GetTimeRemaining()
    {
        var day_start = GetStartTime();
        // E.g. at 200000: 172800 + 86400 − 200000 = 59200 seconds left in the day.
        return day_start + kDuration - Helpers.UnixSecondsNow();
    }

    void ClearAll()
    {
        logger.Log("clearing daily saves");

        // transition everything else
        SaveState.minigame.ClearDaily();
        SaveState.ClearAllHighscores(true);

        // character bounties
        Unlockables.character.ClearDaily();

        // cards
        Unlockables.cards.ClearDaily();
    }
}
