/*
 * Keeps the saved record of which achievements are completed and claimed. Non-daily records sit in
 * one list, and daily records are grouped under one entry per day seed. All of it lives in a
 * RootSave that is read from SaveState as JSON. Init must run before anything else: it loads the
 * root, picks or creates the entry for SaveState.daily.currentSeed, and orders the day entries by
 * creation time. LoadAll rebuilds the in-memory lookup sets from the saved lists, while Complete
 * and SaveClaim write to the records and update those sets straight away. LateUpdate passes the
 * root to its Update call each frame under kRootSave.
 */
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

public class AchievementSaves : MonoBehaviour
{
    /// <summary>
    /// Single key under which the whole achievement root is stored and read back in SaveState.
    /// </summary>
    const string kRootSave = "achievements_save";
    
    [System.Serializable]
    public class RootSave : SavePropRoot
    {
        public List<DailySave> dailies = new List<DailySave>();        
        public List<AchievementSave> nonDailyAchievements = new List<AchievementSave>();

        [System.Serializable]
        public class DailySave : SavePropStruct
        {
            /// <summary>
            /// The day seed identifies the entry; GetOrAdd(int, list) matches day entries on this
            /// value only.
            /// </summary>
            public IntSaveProp seed;
            public IntSaveProp timestamp;

            /// <summary>
            /// prev and next are not serialized, so they are empty after loading until
            /// UpdateDailyList rebuilds them from the sorted list.
            /// </summary>
            [System.NonSerialized]
            public DailySave prev;
            [System.NonSerialized]
            public DailySave next;

            public List<AchievementSave> achievements = new List<AchievementSave>();

            public DailySave(RootSave root) : base(root)
            {

            }
        }

        [System.Serializable]
        public class AchievementSave : SavePropStruct
        {
            /// <summary>
            /// Holds Achievement.def.id; Add turns it back into an Achievement through
            /// parent.GetActive.
            /// </summary>
            public StringSaveProp id;
            public BoolSaveProp completed;
            public IntSaveProp completedTimestamp;
            
            public BoolSaveProp hasSeenCompleteAnim;

            public BoolSaveProp claimed;
            public IntSaveProp claimedTimestamp;

            public AchievementSave() { }
            public AchievementSave(RootSave root) : base(root) { }

            /// <summary>
            /// Only the first call sets the flag and the timestamp, so completedTimestamp keeps the
            /// time of first completion and repeated calls change nothing.
            /// </summary>
            public void Complete()
            {
                if (!completed.value)
                {
                    completed.value = true;
                    completedTimestamp.value = (int)Helpers.UnixSecondsNow();
                }
            }

            /// <summary>
            /// Same one-shot rule as Complete: claimedTimestamp records the first claim only.
            /// </summary>
            public void Claim()
            {
                if (!claimed.value)
                {
                    claimed.value = true;
                    claimedTimestamp.value = (int)Helpers.UnixSecondsNow();
                }
            }
        }
    }
    
    DebugLogging logger;
    Achievements parent;               
    
    /// <summary>
    /// These sets answer IsComplete and IsClaimed without scanning the records; Add, Complete and
    /// SaveClaim fill them, and LoadAll and AddNewDailyList clear them.
    /// </summary>
    HashSet<Achievement> hasCompletedSet;
    HashSet<Achievement> hasClaimedSet;

    /// <summary>
    /// Maps each resolved Achievement to its record for GetSave; LoadAll does not clear it and only
    /// overwrites entries for achievements it finds.
    /// </summary>
    Dictionary<Achievement, RootSave.AchievementSave> allSaves;
    
    public RootSave root { get; private set; }    
    public RootSave.DailySave currentDailySave { get; private set; }    

    public void Init(Achievements parent, DebugLogging logger)
    {
        this.parent = parent;
        this.logger = logger;

        hasCompletedSet = new HashSet<Achievement>();
        hasClaimedSet = new HashSet<Achievement>();

        allSaves = new Dictionary<Achievement, RootSave.AchievementSave>();
        root = SavePropRoot.CreateFromJson<RootSave>( SaveState.GetString( kRootSave, string.Empty ) );
        
        // The day entry comes from the seed DailySaves computed; if none matches, GetOrAdd creates
        // and stamps one and re-sorts at once. UpdateDailyList runs again here so the links are
        // set even when an existing entry was found.
        currentDailySave = GetOrAdd( SaveState.daily.currentSeed, root.dailies );        
        UpdateDailyList();
    }

    /// <summary>
    /// Non-daily records are added before the current day's, so if both exist for one achievement
    /// the daily record ends up in allSaves. Only currentDailySave is read; earlier day entries
    /// stay stored but are not loaded.
    /// </summary>
    public void LoadAll()
    {
        hasCompletedSet.Clear();
        hasClaimedSet.Clear();
        
        // all the non daily, process all saved non daily achievements
        foreach( var nonDailySave in root.nonDailyAchievements )
        {            
            Add(nonDailySave);
        }

        // all the daily, process all saved daily achievements
        foreach( var dailySave in currentDailySave.achievements)
        {            
            Add(dailySave);                                            
        }
    }

    /// <summary>
    /// Runs after every frame's Update; AddNewDailyList sets root.dirty so its changes are handed
    /// to Update here.
    /// </summary>
    void LateUpdate()
    {
        root.Update( kRootSave );
    }

	/// <summary>
	/// A record whose id has no active achievement is logged and skipped; it stays in the saved
	/// lists but gets no place in the sets or in allSaves.
	/// </summary>
	void Add(RootSave.AchievementSave achievementSave)
	{            
		var achievement = parent.GetActive(achievementSave.id.value);
		if (achievement == null)
		{
			UnityEngine.Debug.LogError(string.Format("failed to find saved achievement {0}", achievementSave.id.value));
			return;
		}

		if (achievementSave.claimed.value)
		{
			hasClaimedSet.Add(achievement);
		}

		if (achievementSave.completed.value)
		{
			hasCompletedSet.Add(achievement);
		}

		allSaves[achievement] = achievementSave;
	}

    /// <summary>
    /// Switches to the entry for newSeed, creating it if needed, ensures each achievement in
    /// newList has a record there, then reloads everything through LoadAll and marks the root
    /// dirty. Existing records with the same id are reused, so calling this twice for one seed
    /// keeps progress.
    /// </summary>
    public void AddNewDailyList(int newSeed, List<Achievement> newList)
    {        
        hasCompletedSet.Clear();
        hasClaimedSet.Clear();

        currentDailySave = GetOrAdd(newSeed, root.dailies);
        foreach (var newAchievement in newList)
        {            
            var newAchievementSave = GetOrAdd(newAchievement.def.id, currentDailySave.achievements);
            Add(newAchievementSave);            
        }
        LoadAll();
        root.dirty = true;
    }

    /// <summary>
    /// Returns null when the achievement has no loaded record.
    /// </summary>
    public RootSave.AchievementSave GetSave(Achievement achievement)
    {
        RootSave.AchievementSave save;
        allSaves.TryGetValue(achievement, out save);
        return save;
    }

    /// <summary>
    /// def.daily decides which list gets the record; daily ones go under the current day's entry,
    /// so a new seed starts them from a fresh record.
    /// </summary>
    public void Complete(Achievement achievement)
    {
        RootSave.AchievementSave save;

        if(achievement.def.daily)
        {
            save = GetOrAdd(achievement.def.id, currentDailySave.achievements);
        }
        else
        {
            save = GetOrAdd(achievement.def.id, root.nonDailyAchievements);
        }

        save.Complete();
        allSaves[achievement] = save;
        
        hasCompletedSet.Add(achievement);
    }

    public bool IsComplete(Achievement achievement)
    {
        return hasCompletedSet.Contains(achievement);
    }

    /// <summary>
    /// Same routing as Complete, but sets the claimed fields and hasClaimedSet.
    /// </summary>
    public void SaveClaim(Achievement achievement)
    {
        RootSave.AchievementSave save;

        if(achievement.def.daily)
        {
            save = GetOrAdd(achievement.def.id, currentDailySave.achievements);
        }
        else
        {
            save = GetOrAdd(achievement.def.id, root.nonDailyAchievements);
        }

        save.Claim();
        allSaves[achievement] = save;
        
        hasClaimedSet.Add(achievement);
    }

    public bool IsClaimed(Achievement achievement)
    {
        return hasClaimedSet.Contains(achievement);
    }

    /// <summary>
    /// Linear search on id where the first match wins; a new record is tied to root and appended
    /// without any reordering.
    /// </summary>
    RootSave.AchievementSave GetOrAdd(string id, List<RootSave.AchievementSave> list)
    {        
        foreach( var save in list )
        {
            if( save.id.value == id )
            {
                return save;
            }
        }

        var newSave = new RootSave.AchievementSave(root);
        newSave.id.value = id;
        list.Add(newSave);

        return newSave;
    }

    /// <summary>
    /// A new day entry is stamped with the current Unix seconds, and the whole list is then
    /// re-sorted and relinked.
    /// </summary>
    RootSave.DailySave GetOrAdd(int seed, List<RootSave.DailySave> list)
    {
        foreach (var save in list)
        {
            if (save.seed.value == seed)
            {
                return save;
            }
        }

        var newSave = new RootSave.DailySave(root);
        newSave.seed.value = seed;
        newSave.timestamp.value = (int)Helpers.UnixSecondsNow();
        newSave.achievements = new List<RootSave.AchievementSave>();
        list.Add(newSave);

        UpdateDailyList();

        return newSave;
    }

    /// <summary>
    /// Sorts day entries by timestamp, oldest first, then links neighbours; e.g. timestamps 200,
    /// 100, 300 become 100, 200, 300, the 200 entry gets prev 100 and next 300, the first has prev
    /// null and the last has next null.
    /// </summary>
    void UpdateDailyList()
    {        
        var list = root.dailies;

        // sort
        list.Sort((RootSave.DailySave a, RootSave.DailySave b)=>{
            return a.timestamp.value - b.timestamp.value;
        });

        // then link  
        for(var i=0; i<list.Count; ++i)
        {
            list[i].prev = i > 0 ? list[i-1] : null;
            list[i].next = i < (list.Count-1) ? list[i+1] : null;
        }
    }
}
