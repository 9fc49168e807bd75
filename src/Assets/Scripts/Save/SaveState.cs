/*
 * Wraps PlayerPrefs and PlayerPrefsX as typed static reads and writes, including arrays. It builds
 * keys scoped to station, round or round plus minigame, and keeps highscores at those three
 * levels, each in an all-time slot and a daily slot. Instance is a singleton made on first use,
 * and it survives scene loads. In play mode, Awake attaches MinigameSaves and DailySaves sharing
 * its logger. SaveScore offers one score to all six highscore entries and then flushes once. Only
 * the round-plus-minigame level dispatches an event with star counts.
 */
using UnityEngine;
using UnityEngine.Purchasing.Security;
using BELMEZA.Minigame;

public class SaveState : MonoBehaviour
{
    private DebugLogging logger;

    /// <summary>
    /// string.Format fills these with enum names and the inner key, giving keys such as
    /// station-&lt;station&gt;-highscore.
    /// </summary>
    public const string kGenericStationKey = "station-{0}-{1}";
    public const string kGenericRoundKey = "round-{0}-{1}";
    /// <summary>
    /// Gives keys such as round-&lt;round&gt;-minigame-&lt;minigame&gt;-highscore.
    /// </summary>
    public const string kGenericMinigameRoundKey = "round-{0}-minigame-{1}-{2}";

    public const string kNumGamesPlayed = "numGamesPlayed";
    public const string kNumRoundsPlayed = "numRoundsPlayed";
    public const string kNumGamesWon = "numGamesWon";
    public const string kNumGamesFailed = "numGamesFailed";

    public const string kNumRewardedAdsWatched = "numRewardedAdsWatched";
    public const string kNumInterstitialAdsWatched = "numInterstitialAdsWatched";
    public const string kNumAdsWatched = "num_ads_watched";
    public const string kLastInterstitialAdTime = "last_interstitial_ad_time";

    public const string kABInterstitialSkippable = "ab_interstitial_skippable";

    public const string kIsKidsMode = "isKidsMode";
    public const string kHasAdFreeMode = "hasAdFreeMode";
    public const string kUsedTokens = "numUsedTokens";
    public const string kHasPurchased = "hasPurchased";

    public const string kPledgedCharacter = "pledgedCharacter";
    public const string kLegacyCharactersUnlocked = "charactersUnlocked";
    public const string kLegacyCharactersInteractedWith = "characterInteractedWith";

    public const string kAudioEnabled = "audioEnabled";

    public const string kLastDays = "lastDayPledged";
    public const string kStoreAccessed = "store_accessed";
    public const string kClearedScoreHack = "cleared_score_hack";
    /// <summary>
    /// Callers must format the {0} placeholder before using it as a key.
    /// </summary>
    public const string kSeenReleaseNotes = "seen_release_notes_{0}";

    public const string kHighscore = "highscore";
    public const string kHighscoreDaily = "highscore_daily";

    public const string kShieldState = "shieldActive";

    /// <summary>
    /// When no SaveState exists yet, a new GameObject gets one. AddComponent runs Awake at once,
    /// which also assigns _instance.
    /// </summary>
    public static SaveState Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GameObject("SaveState").AddComponent<SaveState>();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Null if Awake ran outside play mode, since the save components are only added then.
    /// </summary>
    public static DailySaves daily
    {
        get
        {
            return Instance._daily;
        }
    }

    public static MinigameSaves minigame
    {
        get
        {
            return Instance._minigame;
        }
    }

    static SaveState _instance = null;
    private DailySaves _daily;
    private MinigameSaves _minigame;

    void Awake()
    {
        // Persists across scene loads so every scene shares these saves.
        DontDestroyOnLoad(gameObject);
        // A SaveState created later replaces the registered instance here.
        _instance = this;

        logger = new DebugLogging(DebugLogging.DebugTypes.None);

        if (Application.isPlaying)
        {
            _minigame = gameObject.AddComponent<MinigameSaves>();
            _minigame.Init(logger, this);

            _daily = gameObject.AddComponent<DailySaves>();
            _daily.Init(logger, this);
        }
    }

    public static void Save(string key, float value)
    {
        // Writes go to PlayerPrefs. Of these methods, only Flush calls PlayerPrefs.Save to force
        // them to disk.
        PlayerPrefs.SetFloat(key, value);
    }
    public static void Save(string key, int value)
    {
        PlayerPrefs.SetInt(key, value);
    }

    public static void Save(string key, long value)
    {
        PlayerPrefsX.SetLong(key, value);
    }

    public static void Save(string key, string value)
    {
        PlayerPrefs.SetString(key, value);
    }

    public static void Save(string key, bool value)
    {
        // Stored as 1 or 0. GetBool treats any nonzero as true.
        PlayerPrefs.SetInt(key, value ? 1 : 0);
    }

    public static void Save(string key, float[] list)
    {
        PlayerPrefsX.SetFloatArray(key, list);
    }
    public static void Save(string key, int[] list)
    {
        PlayerPrefsX.SetIntArray(key, list);
    }
    public static void Save(string key, string[] list)
    {
        PlayerPrefsX.SetStringArray(key, list);
    }
    public static void Save(string key, bool[] list)
    {
        PlayerPrefsX.SetBoolArray(key, list);
    }

    public static float GetFloat(string key, float defaultValue = 0.0f)
    {
        return PlayerPrefs.GetFloat(key, defaultValue);
    }

    public static int GetInt(string key, int defaultValue = 0)
    {
        return PlayerPrefs.GetInt(key, defaultValue);
    }

    public static long GetLong(string key, long defaultValue = 0)
    {
        return PlayerPrefsX.GetLong(key, defaultValue);
    }

    public static string GetString(string key, string defaultValue = "")
    {
        return PlayerPrefs.GetString(key, defaultValue);
    }

    /// <summary>
    /// Missing keys read as false, with no way to pass another default.
    /// </summary>
    public static bool GetBool(string key)
    {
        return PlayerPrefs.GetInt(key, 0) != 0;
    }

    public static float[] GetFloatArray(string key)
    {
        return PlayerPrefsX.GetFloatArray(key);
    }

    public static int[] GetIntArray(string key)
    {
        return PlayerPrefsX.GetIntArray(key);
    }
    public static string[] GetStringArray(string key)
    {
        return PlayerPrefsX.GetStringArray(key);
    }
    public static bool[] GetBoolArray(string key)
    {
        return PlayerPrefsX.GetBoolArray(key);
    }

    public static bool HasKey(string key)
    {
        return PlayerPrefs.HasKey(key);
    }

    public static void DeleteKey(string key)
    {
        PlayerPrefs.DeleteKey(key);
    }

    public static void Flush()
    {
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Resolves the pair's station first, so different pairs that map to one station share one key.
    /// </summary>
    public static string ToStationKey(RoundType roundType, MinigameType minigameType, string key)
    {
        StationType stationType = StationUnlockables.GetStationFrom(roundType, minigameType);
        return ToStationKey(stationType, key);
    }

    public static string ToStationKey(StationType type, string key)
    {
        return string.Format(kGenericStationKey, type, key);
    }

    public static string ToRoundKey(RoundType type, string key)
    {
        return string.Format(kGenericRoundKey, type, key);
    }

    public static string ToMinigameKey(RoundType roundType, MinigameType minigameType, string key)
    {
        return string.Format(kGenericMinigameRoundKey, roundType, minigameType, key);
    }

    /// <summary>
    /// Goes the other way from the station to its start round and minigame, then builds the
    /// minigame key.
    /// </summary>
    public static string ToMinigameKey(StationType stationType, string key)
    {
        RoundType roundType;
        MinigameType minigameType;
        StationUnlockables.GetMinigameStartInfo(stationType, out roundType, out minigameType);
        return ToMinigameKey(roundType, minigameType, key);
    }

    public static int IncrementInt(string key)
    {
        // A missing key reads 0, so the first call stores and returns 1. Nothing is flushed.
        int num = GetInt(key) + 1;
        Save(key, num);
        return num;
    }

    /// <summary>
    /// Clears one slot, daily or all-time, at all three levels and leaves the other slot alone.
    /// </summary>
    public static void ClearAllHighscores(bool daily)
    {
        ClearMinigameRoundScores(daily);
        ClearStationScores(daily);
        ClearRoundScores(daily);
    }

    private static void ClearMinigameRoundScores(bool daily)
    {
        string key = daily ? kHighscoreDaily : kHighscore;
        // Deletes keys for round values 0 to 4 crossed with minigame values 0 to 11, 60 keys in
        // all, cast from ints.
        for (int r = 0; r < 5; ++r)
        {
            RoundType rType = (RoundType)r;
            for (int i = 0; i < 12; ++i)
            {
                MinigameType mType = (MinigameType)i;

                string prefsKey = ToMinigameKey(rType, mType, key);
                SaveState.DeleteKey(prefsKey);
            }
        }
    }

    private static void ClearStationScores(bool daily)
    {
        string key = daily ? kHighscoreDaily : kHighscore;
        // Station values run from 0 up to TotalStations minus one.
        for (int s = 0; s < OverworldStation.TotalStations; ++s)
        {
            StationType sType = (StationType)s;

            string prefsKey = ToStationKey(sType, key);
            SaveState.DeleteKey(prefsKey);
        }
    }

    private static void ClearRoundScores(bool daily)
    {
        string key = daily ? kHighscoreDaily : kHighscore;
        for (int r = 0; r < 5; ++r)
        {
            RoundType rType = (RoundType)r;

            string prefsKey = ToRoundKey(rType, key);
            SaveState.DeleteKey(prefsKey);
        }
    }

    /// <summary>
    /// Each entry is updated on its own. Example: all-time at 120 and daily absent, a new 100
    /// leaves all-time alone, while daily becomes 100.
    /// </summary>
    public static void SaveScore(int newScore, RoundType roundType, MinigameType minigameType)
    {
        SaveRoundMinigameHighscore(false, newScore, roundType, minigameType);
        SaveRoundMinigameHighscore(true, newScore, roundType, minigameType);

        SaveRoundHighscore(false, newScore, roundType);
        SaveRoundHighscore(true, newScore, roundType);

        StationType stationType = StationUnlockables.GetStationFrom(roundType, minigameType);
        SaveStationHighscore(false, newScore, stationType);
        SaveStationHighscore(true, newScore, stationType);

        // One flush covers all six possible writes.
        Flush();
    }

    public static bool GetRoundMinigameHighscore(bool daily, RoundType roundType, MinigameType minigameType, out int score)
    {
        string key = daily ? kHighscoreDaily : kHighscore;
        string prefsKey = ToMinigameKey(roundType, minigameType, key);

        // score is 0 when the key is missing, so the return value tells an absent score from a
        // stored zero.
        score = GetInt(prefsKey);
        return HasKey(prefsKey);
    }

    private static void SaveRoundMinigameHighscore(bool daily, int newScore, RoundType roundType, MinigameType minigameType)
    {
        string key = daily ? kHighscoreDaily : kHighscore;
        string prefsKey = ToMinigameKey(roundType, minigameType, key);

        // A missing key always takes the score, even zero or negative. An equal score is not
        // rewritten.
        if (newScore > GetInt(prefsKey) || !HasKey(prefsKey))
        {
            // Read before the overwrite, so it is 0 for a first score and star counts then compare
            // against zero.
            int prevScore = GetInt(prefsKey);
            Save(prefsKey, newScore);

            var stationType = StationUnlockables.GetStationFrom(roundType, minigameType);
            int numStars = Unlockables.station.GetStars(newScore, stationType);
            int numStarsPrev = Unlockables.station.GetStars(prevScore, stationType);

            // The event carries no slot flag, so one SaveScore can dispatch it twice: once for
            // all-time and once for daily.
            Observers.game.Dispatch(new GameObserver.NewRoundMinigameScore()
            {
                score = newScore,
                numStars = numStars,
                numStarsPrev = numStarsPrev,
                roundType = roundType,
                minigameType = minigameType, station = stationType
            });
        }
    }

    public static bool GetRoundHighscore(bool daily, RoundType roundType, out int score)
    {
        string key = daily ? kHighscoreDaily : kHighscore;
        string prefsKey = ToRoundKey(roundType, key);
        score = GetInt(prefsKey, 0);

        return HasKey(prefsKey);
    }

    private static void SaveRoundHighscore(bool daily, int newScore, RoundType roundType)
    {
        string key = daily ? kHighscoreDaily : kHighscore;
        string prefsKey = ToRoundKey(roundType, key);

        // Same rule as the minigame level, but no event is sent.
        if (newScore > GetInt(prefsKey) || !HasKey(prefsKey))
        {
            Save(prefsKey, newScore);
        }
    }

    public static bool GetStationHighscore(bool daily, StationType stationType, out int score)
    {
        string key = daily ? kHighscoreDaily : kHighscore;
        string prefsKey = ToStationKey(stationType, key);
        score = GetInt(prefsKey, 0);

        return HasKey(prefsKey);
    }

    private static void SaveStationHighscore(bool daily, int newScore, StationType stationType)
    {
        string key = daily ? kHighscoreDaily : kHighscore;
        string prefsKey = ToStationKey(stationType, key);

        // Same rule again. Several minigames that map to one station all compete for this entry.
        if (newScore > GetInt(prefsKey) || !HasKey(prefsKey))
        {
            Save(prefsKey, newScore);
        }
    }
}
