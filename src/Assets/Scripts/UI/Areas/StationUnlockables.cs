/*
 * Holds station rules: which stations carry shields, how a score maps to a 0–3 star rating, and
 * the two-way mapping between a station and the round and minigame types that start it. Init turns
 * each new-round minigame score for a known station into a station star-highscore signal. The
 * static helpers work without an instance, and the star methods read thresholds from
 * Defs.stations.
 */
using UnityEngine;
using System;
using enums.state;
using BELMEZA.Minigame;

public class StationUnlockables : MonoBehaviour
{
    private DebugLogging logger;

    public void Init()
    {
        logger = new DebugLogging(DebugLogging.DebugTypes.None);

        Observers.game.ListenSignal<GameObserver.NewRoundMinigameScore>(this, (GameObserver.NewRoundMinigameScore ev) => {
            // Rounds that map to no station produce no signal.
            if (ev.station == StationType.Unknown)
                return;

            Observers.game.Dispatch<GameObserver.StationStarHighscore>(new GameObserver.StationStarHighscore()
            {
                station = ev.station,
                numStars = ev.numStars,
                numStarsPrev = ev.numStarsPrev,
            });
        });
    }

    /// <summary>
    /// Every station except Unknown and DumbestOfTheDumb has shields.
    /// </summary>
    public static bool HasShields(StationType type)
    {
        if (type == StationType.Unknown)
            return false;

        if (type == StationType.DumbestOfTheDumb)
            return false;

        return true;
    }

    public static int GetTotalShieldCount()
    {
        int count = 0;

        // Each index below OverworldStation.TotalStations is cast to StationType, so station enum
        // values must run from 0 to TotalStations-1.
        for (int i = 0; i < OverworldStation.TotalStations; i++)
        {
            var type = (StationType)i;

            if (!HasShields(type))
                continue;

            // Any stored value above zero counts as an active shield, and a missing key reads as
            // 0.
            bool hasShields = SaveState.GetInt(SaveState.ToStationKey(type, "shieldActive"), 0) > 0;
            if (hasShields)
                count++;
        }

        return count;
    }

    public int GetStarsHighscore(StationType type)
    {
        int score;
        // Reads the stored highscore for the station and converts it to stars with the same
        // thresholds.
        SaveState.GetStationHighscore(false, type, out score);

        return GetStars(score, type);
    }

    public int GetStars(int score, RoundType roundType, MinigameType minigameType)
    {
        return GetStars(score, GetStationFrom(roundType, minigameType));
    }

    /// <summary>
    /// Returns -1 when the station has no def or has no stars; otherwise returns how many
    /// thresholds the score reaches. With thresholds 100, 200 and 300, a score of 99 gives 0, 100
    /// gives 1, 250 gives 2, and 300 or more gives 3. The checks run in order, so the thresholds
    /// must rise.
    /// </summary>
    public int GetStars(int score, StationType type)
    {
        StationDef record = null;
        if (!Defs.stations.defs.TryGetValue(type, out record))
        {
            return -1;
        }

        if (!record.hasStars)
            return -1;

        if (score < record.requiredStar1Score)
        {
            return 0;
        }
        if (score < record.requiredStar2Score)
        {
            return 1;
        }
        if (score < record.requiredStar3Score)
        {
            return 2;
        }
        return 3;
    }

    /// <summary>
    /// This is the inverse of GetStationFrom. Each listed station except DumbestOfTheDumb maps to
    /// the minigame of the same name in a normal round, and DumbestOfTheDumb uses its own round
    /// type with no minigame.
    /// </summary>
    public static void GetMinigameStartInfo(StationType stationType, out RoundType roundType, out MinigameType minigameType)
    {
        minigameType = MinigameType.None;
        roundType = RoundType.Normal;

        switch (stationType)
        {
            case StationType.Extreme:
                minigameType = MinigameType.Extreme;
                break;

            case StationType.Medieval:
                minigameType = MinigameType.Medieval;
                break;

            case StationType.Outdoors:
                minigameType = MinigameType.Outdoors;
                break;

            case StationType.Rio:
                minigameType = MinigameType.Rio;
                break;

            case StationType.Track:
                minigameType = MinigameType.Track;
                break;

            case StationType.Space:
                minigameType = MinigameType.Space;
                break;

            case StationType.Water:
                minigameType = MinigameType.Water;
                break;

            case StationType.Winter:
                minigameType = MinigameType.Winter;
                break;

            case StationType.School:
                minigameType = MinigameType.School;
                break;

            case StationType.DumbestOfTheDumb:
                minigameType = MinigameType.None;
                roundType = RoundType.DumbestOfTheDumb;
                break;

            default:
                // Unknown and any unlisted station throw instead of returning defaults.
                throw new Exception("Unhandled station type " + stationType);
        }
    }

    public static StationType GetStationFrom(RoundType roundType, MinigameType minigameType)
    {
        // The round type decides first: a DumbestOfTheDumb round maps to that station whatever the
        // minigame, and any other non-Normal round maps to Unknown.
        if (roundType == RoundType.DumbestOfTheDumb)
            return StationType.DumbestOfTheDumb;

        if (roundType != RoundType.Normal)
            return StationType.Unknown;

        switch (minigameType)
        {
            case MinigameType.Extreme:
                return StationType.Extreme;

            case MinigameType.Medieval:
                return StationType.Medieval;

            case MinigameType.Outdoors:
                return StationType.Outdoors;

            case MinigameType.Rio:
                return StationType.Rio;

            case MinigameType.Track:
                return StationType.Track;

            case MinigameType.Space:
                return StationType.Space;

            case MinigameType.Water:
                return StationType.Water;

            case MinigameType.Winter:
                return StationType.Winter;

            case MinigameType.School:
                return StationType.School;

            // Minigames with no station, including None, map to Unknown.
            default:
                return StationType.Unknown;
        }
    }
}
