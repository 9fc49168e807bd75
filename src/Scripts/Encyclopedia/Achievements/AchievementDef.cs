using System.Collections.Generic;
using UnityEngine;
using BELMEZA.Minigame;

/// <summary>
/// Read-only build identifiers exposed as static fields; nothing here changes them at runtime.
/// </summary>
public static class CurrentBundleVersion {
    public static readonly string Version = "1.9.9";
    public static readonly string BuildDate = "2018-06-19";
}


/// <summary>
/// Base for achievement rows parsed from string columns. Columns 0 to 7 are shared and read here.
/// Each subclass reads its own columns starting at kOffset, so a row needs at least kOffset plus
/// that subclass's column count.
/// </summary>
public abstract class AchievementDef {
    public readonly string id;
    public readonly float weight;
    public readonly bool daily;
    public readonly string groupId;
    public readonly string rewardId;
    public readonly string overrideLocaleId;
    public readonly string icon;
    public readonly StationType location;

    /// <summary>
    /// Index of the first subclass-specific column, one past the eight shared columns read by the
    /// base constructor.
    /// </summary>
    protected const int kOffset = 8;
    protected const string kIconsPath = "Achievements/Icons/";

    /// <summary>
    /// Looked up by groupId on every access; nothing is cached here.
    /// </summary>
    public AchievementGroupDef group {
        get { return Defs.achievements.GetGroup(groupId); }
    }

    public abstract AchievementConditionType GetConditionType();

    /// <summary>
    /// A null or empty icon falls back to the star icon, giving
    /// "Achievements/Icons/Icn_Achievement_Star".
    /// </summary>
    public virtual string GetIconPath() {
        return kIconsPath + (string.IsNullOrEmpty(icon) ? "Icn_Achievement_Star" : icon);
    }
    
    /// <summary>
    /// Without an override the key is built from the id, so id "first_run" gives
    /// "achievement_first_run".
    /// </summary>
    public virtual string GetDescLocaleId() {
        if(!string.IsNullOrEmpty(overrideLocaleId)) return overrideLocaleId;
        return "achievement_"+id;
    }

    public abstract Dictionary<string, object> ToDictionary();

    /// <summary>
    /// Column order is fixed: id, weight, daily, group, reward, locale override, icon, location. A
    /// shorter array throws IndexOutOfRangeException, and Convert.ToSingle throws FormatException
    /// on non-numeric weight text.
    /// </summary>
    protected AchievementDef(string[] data) {
        id = data[0];
        weight = System.Convert.ToSingle(data[1]);
        daily = Helpers.ParseBool(data[2]);
        groupId = data[3];
        rewardId = data[4];
        overrideLocaleId = data[5];
        icon = data[6];
        location = Helpers.ParseEnum<StationType>(data[7]);
    }
}

public class StarAchievementDef : AchievementDef {
    public readonly StationType station;
    public readonly int requiredStars;
    
    /// <summary>
    /// Reads columns 8 and 9, so a star row needs at least 10 columns.
    /// </summary>
    public StarAchievementDef(string[] data) : base(data) {
        station = Helpers.ParseEnum<StationType>(data[kOffset + 0]);
        requiredStars = System.Convert.ToInt32(data[kOffset + 1]);
    }

    public override AchievementConditionType GetConditionType() {
        return AchievementConditionType.Star;
    }

    public override string GetIconPath() {
        return kIconsPath + (string.IsNullOrEmpty(icon) ? "Icn_Achievement_Star" : icon);
    }
    
    public override Dictionary<string, object> ToDictionary() {
        var parms = new Dictionary<string, object>();
        parms.Add("station", station.ToString());
        parms.Add("requiredStars", requiredStars);
        return parms;
    }
}

public class TotalAchievementDef : AchievementDef {
    public readonly int requiredTotalAchievements;
    
    /// <summary>
    /// Reads column 8 only, so 9 columns are enough.
    /// </summary>
    public TotalAchievementDef(string[] data) : base(data) {
        requiredTotalAchievements = System.Convert.ToInt32(data[kOffset]);
    }

    public override AchievementConditionType GetConditionType() {
        return AchievementConditionType.Total;
    }
    
    public override Dictionary<string, object> ToDictionary() {
        var parms = new Dictionary<string, object>();
        parms.Add("requiredTotalAchievements", requiredTotalAchievements);
        return parms;
    }
}

public class HighscoreAchievementDef : AchievementDef {
    public readonly int score;
    public readonly StationType stationType;
    public readonly MinigameType minigameType;
    public readonly RoundType roundType;

    /// <summary>
    /// Reads columns 8 to 11 in the order score, station, minigame, round type; a row needs at
    /// least 12 columns.
    /// </summary>
    public HighscoreAchievementDef(string[] data) : base(data) {
        score = System.Convert.ToInt32(data[kOffset + 0]);
        stationType = Helpers.ParseEnum<StationType>(data[kOffset + 1]);
        minigameType = Helpers.ParseEnum<MinigameType>(data[kOffset + 2]);
        roundType = Helpers.ParseEnum<RoundType>(data[kOffset + 3]);
    }

    public override AchievementConditionType GetConditionType() {
        return AchievementConditionType.Highscore;
    }

    public override string GetIconPath() {
        return kIconsPath + (string.IsNullOrEmpty(icon) ? "Icn_Achievement_Run" : icon);
    }
    
    public override Dictionary<string, object> ToDictionary() {
        var parms = new Dictionary<string, object>();
        parms.Add("score", score);
        parms.Add("stationType", stationType.ToString());
        parms.Add("minigameType", minigameType.ToString());
        parms.Add("roundType", roundType.ToString());
        return parms;
    }
}

public class EventAchievementDef : AchievementDef {
    public readonly ObserverType category;
    public readonly System.Type nameType;

    /// <summary>
    /// The event type is resolved by name as a nested class of the category's observer. For
    /// example, category Game with name "MinigameRoundStarted" gives
    /// "GameObserver+MinigameRoundStarted". Type.GetType without an assembly name searches only the
    /// calling assembly and mscorlib.
    /// </summary>
    public EventAchievementDef(string[] data) : base(data) {
        category = Helpers.ParseEnum<ObserverType>(data[kOffset + 0]);

        var eventName = string.Format("{0}Observer+{1}", category.ToString(), data[kOffset + 1]);
        nameType = System.Type.GetType(eventName);

        // A failed lookup is only logged; nameType stays null and construction still succeeds.
        if(nameType == null) Debug.LogError(string.Format("failed to find observer event type name '{0}'", eventName));
    }

    public override AchievementConditionType GetConditionType() {
        return AchievementConditionType.Event;
    }
    
    public override Dictionary<string, object> ToDictionary() {
        var parms = new Dictionary<string, object>();
        parms.Add("category", category);
        parms.Add("name", nameType.ToString());
        return parms;
    }
}

public class FinishMinigameAchievementDef : AchievementDef {
    public readonly string minigameId;
    public readonly bool success;
    public readonly float requiredTime;

    /// <summary>
    /// Convert.ToBoolean accepts only "True" or "False", ignoring case and surrounding whitespace,
    /// unlike Helpers.ParseBool used for the other flags. Any other text throws FormatException.
    /// </summary>
    public FinishMinigameAchievementDef(string[] data) : base(data) {
        minigameId = data[kOffset + 0];
        success = System.Convert.ToBoolean(data[kOffset + 1]);
        requiredTime = System.Convert.ToSingle(data[kOffset + 2]);
    }

    public override AchievementConditionType GetConditionType() {
        return AchievementConditionType.FinishMinigame;
    }

    public override string GetIconPath() {
        return kIconsPath + (string.IsNullOrEmpty(icon) ? "Icn_Achievement_Run" : icon);
    }
    
    public override Dictionary<string, object> ToDictionary() {
        var parms = new Dictionary<string, object>();
        parms.Add("minigame_id", minigameId);
        parms.Add("success", success);
        parms.Add("required_time", requiredTime);
        return parms;
    }
}

public class CharacterAchievementDef : AchievementDef {
    public readonly int count;
    public readonly bool reqMapInteraction;
    public readonly bool reqUnlock;
    public readonly CharacterThemeType reqTheme;
    public readonly List<CharacterDef> uniqueIds;

    public CharacterAchievementDef(string[] data) : base(data) {
        count = Helpers.ParseInt(data[kOffset + 0]);
        reqMapInteraction = Helpers.ParseBool(data[kOffset + 1]);
        reqUnlock = Helpers.ParseBool(data[kOffset + 2]);
        reqTheme = Helpers.ParseEnum<CharacterThemeType>(data[kOffset + 3]);

        // Column 12 holds character ids joined by '&', so "a&b" looks up two characters. An empty
        // column leaves the list empty.
        uniqueIds = new List<CharacterDef>();
        if(!string.IsNullOrEmpty(data[kOffset + 4])) {
            var split = data[kOffset + 4].Split('&');
            foreach(var splitted in split) {
                var def = Defs.characters.Get(splitted);
                // Unknown ids are logged and still added as null, so the list keeps one entry per
                // listed id.
                if(def == null) Debug.LogError(string.Format("failed to find character id '{0}' in achievement def '{1}'", splitted, id));
                uniqueIds.Add(def);
            }
        }
    }

    public override AchievementConditionType GetConditionType() {
        return AchievementConditionType.Character;
    }

    public override string GetIconPath() {
        return kIconsPath + (string.IsNullOrEmpty(icon) ? "Icn_Achievement_Run" : icon);
    }
    
    public override Dictionary<string, object> ToDictionary() {
        var parms = new Dictionary<string, object>();
        parms.Add("count", count);
        parms.Add("req_map_interaction", reqMapInteraction);
        parms.Add("req_unlock", reqUnlock);
        parms.Add("req_theme", reqTheme);
        return parms;
    }
}

public class CardAchievementDef : AchievementDef {
    public readonly int count;
    public readonly bool reqUnlock;
    public readonly CardSetType reqSet;
    public readonly List<CardDef> uniqueIds;

    public CardAchievementDef(string[] data) : base(data) {
        count = Helpers.ParseInt(data[kOffset + 0]);
        reqUnlock = Helpers.ParseBool(data[kOffset + 1]);
        reqSet = Helpers.ParseEnum<CardSetType>(data[kOffset + 2]);

        // Same '&'-joined format as the character list, read from column 11. Unknown card ids are
        // logged and kept as null entries.
        uniqueIds = new List<CardDef>();
        if(!string.IsNullOrEmpty(data[kOffset + 3])) {
            var split = data[kOffset + 3].Split('&');
            foreach(var splitted in split) {
                var def = Defs.cards.Get(splitted);
                if(def == null) Debug.LogError(string.Format("failed to find card id '{0}' in achievement def '{1}'", splitted, id));
                uniqueIds.Add(def);
            }
        }
    }

    public override AchievementConditionType GetConditionType() {
        return AchievementConditionType.Card;
    }

    public override string GetIconPath() {
        return kIconsPath + (string.IsNullOrEmpty(icon) ? "Icn_Achievement_Run" : icon);
    }
    
    public override Dictionary<string, object> ToDictionary() {
        var parms = new Dictionary<string, object>();
        parms.Add("count", count);
        parms.Add("req_set", reqSet);
        return parms;
    }
}
