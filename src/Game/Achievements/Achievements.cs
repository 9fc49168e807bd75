/*
 * Owns the active achievement set and sends completions and claims through AchievementSaves, with
 * AchievementBanners reacting to the completion event. Init creates the saves and banner
 * components, builds the daily set, loads saves, then gives each active achievement a chance to
 * complete. The daily set is recreated from the stored daily save when the seed is unchanged. It
 * is drawn fresh from weighted, capped daily definitions when the seed changes or definitions were
 * modified. Instances are made by Create from their definition's condition type; once added
 * through AddActive, they are keyed by definition id and start listening.
 */
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;
using BELMEZA;

public class AchievementList : List<Achievement> { }

public class Achievements : MonoBehaviour
{
    /// <summary>
    /// Created with DebugTypes.None in Init and shared with AchievementSaves.
    /// </summary>
    private DebugLogging logger;

    /// <summary>
    /// Active achievements keyed by definition id. dailyActive holds the daily subset, and the two
    /// lists hold the same instances in insertion order for iteration, for example by
    /// TotalAchievement.
    /// </summary>
    public Dictionary<string, Achievement> allActive;
    public Dictionary<string, Achievement> dailyActive;
    public AchievementList dailyActiveList;
    public AchievementList allActiveList;

    public AchievementSaves saves;
    public AchievementBanners banners;

    /// <summary>
    /// Must run before any achievement is used. Saves are created first because UpdateDailyList
    /// reads saves.currentDailySave and saves.root and records a fresh draw through
    /// AddNewDailyList.
    /// </summary>
    public void Init()
    {
        logger = new DebugLogging(DebugLogging.DebugTypes.None);

        saves = gameObject.AddComponent<AchievementSaves>();
        saves.Init(this, logger);

        banners = gameObject.AddComponent<AchievementBanners>();
        banners.Init(this);

        allActive = new Dictionary<string, Achievement>();
        dailyActive = new Dictionary<string, Achievement>();
        dailyActiveList = new AchievementList();
        allActiveList = new AchievementList();

        UpdateDailyList();

        saves.LoadAll();

        // check for completion, in case any achievement conditions were met before we were loaded
        // this is for instances where achievements depend on achievements being completed
        foreach (var achievement in allActive.Values)
        {
            achievement.TryComplete();
        }
    }

    void Update()
    {
        
    }

    /// <summary>
    /// Rounds the current Unix time down to a multiple of dailyPoolDuration. With a duration of
    /// 600000 and now at 1,500,000, the integer division gives 2, so the window starts at
    /// 1,200,000.
    /// </summary>
    public long GetDailyPoolStartTime()
    {
        int duration = Defs.achievements.config.dailyPoolDuration;
        long now = Helpers.UnixSecondsNow();
        return (int)(now / duration) * duration;
    }

    public long GetDailyStartTime()
    {
        return SaveState.daily.GetStartTime();
    }

    /// <summary>
    /// Removes each current daily achievement from the overall collections and disposes it, which
    /// drops its observers, then empties the daily collections; non-daily achievements are left in
    /// place.
    /// </summary>
    private void ClearDailies()
    {
        foreach (var achievement in dailyActiveList)
        {
            allActive.Remove(achievement.def.id);
            allActiveList.Remove(achievement);
            achievement.Dispose();
        }
        dailyActive.Clear();
        dailyActiveList.Clear();
    }

    /// <summary>
    /// Rebuilds the active daily set, timing the work for the log message.
    /// </summary>
    public void UpdateDailyList()
    {
        Stopwatch sw = new Stopwatch();
        sw.Start();

        int seed = SaveState.daily.currentSeed;
        System.Random random = new System.Random(seed);

        List<Achievement> newDailyList;
        // A changed seed, or modified achievement definitions, forces a fresh draw; otherwise the
        // set stored for this seed is recreated so the player keeps the same dailies.
        bool newSeed = seed != SaveState.daily.lastSeed;
        if (Defs.achievements.wasModified)
        {
            newSeed = true;
        }
        if (newSeed)
        {
            newDailyList = BuildNewDailyList(random, seed);
        }
        else
        {
            newDailyList = BuildDailyListFrom(random, saves.currentDailySave);
        }

        // The old dailies are disposed only after the new list is built, and AddActive then
        // registers each new one and starts it listening.
        ClearDailies();
        foreach (var achievement in newDailyList)
        {
            AddActive(achievement);
        }

        sw.Stop();
        if (newSeed)
        {
            // Only a fresh draw is saved as a new daily list with its seed.
            saves.AddNewDailyList(seed, newDailyList);
            logger.Log(string.Format("Built new daily achievements with new daily seed {0} in {1} ms", seed, sw.ElapsedMilliseconds));
        }
        else
        {
            logger.Log(string.Format("Built daily achievements with daily seed {0} in {1} ms", seed, sw.ElapsedMilliseconds));
        }
    }

    /// <summary>
    /// Recreates achievements in the order of the saved ids. Ids whose definition no longer exists,
    /// and definitions Create cannot instantiate, are skipped, so the list may be shorter than the
    /// save.
    /// </summary>
    private List<Achievement> BuildDailyListFrom(System.Random random, AchievementSaves.RootSave.DailySave dailySave)
    {
        List<Achievement> list = new List<Achievement>();
        foreach (var save in dailySave.achievements)
        {
            var def = Defs.achievements.Get(save.id.value);
            if (def == null)
            {
                logger.LogWarning(string.Format("daily achievement '{0}' does not exist anymore", save.id));
                continue;
            }
            var achievement = Create(def);
            if (achievement != null)
                list.Add(achievement);
        }

        return list;
    }

    /// <summary>
    /// Draws a new daily set. It excludes definitions already used in the current pool window,
    /// shuffles all daily definitions by weight with the seeded random, and filters them by group
    /// and category caps. It then instantiates the first numDaily survivors and logs an analytics
    /// event.
    /// </summary>
    private List<Achievement> BuildNewDailyList(System.Random random, int seed)
    {
        // build a temp pool of all previously used daily achievements for this pool cycle
        // basically, can't select a daily achievement that we have already
        // completed during this daily pool cycle
        HashSet<AchievementDef> cannotSelectPool = new HashSet<AchievementDef>();
        long currentDailySetStart = GetDailyPoolStartTime();
        long currentDailySetEnd = currentDailySetStart + Defs.achievements.config.dailyPoolDuration;
        foreach (var save in saves.root.dailies)
        {
            long dailySetStart = SaveState.daily.GetStartTime(save.timestamp.value);
            // Daily saves that start before the current window are ignored, so only dailies from
            // this window block reuse.
            if (dailySetStart < currentDailySetStart)
            {
                continue;
            }
            foreach (var achievement in save.achievements)
            {
                var def = Defs.achievements.Get(achievement.id.value);
                if (def == null)
                {
                    continue;
                }
                cannotSelectPool.Add(def);
            }
        }

        // build the full daily list pool using all daily defs
        List<AchievementDef> fullPool = new List<AchievementDef>();
        fullPool.AddRange(Defs.achievements.dailyDefsList);

        // shuffle the pool using its weights as a seed, except for disallowed pool items
        Helpers.WeightedShuffle(fullPool, (def) =>
        {
            float weight = def.weight;
            if (cannotSelectPool.Contains(def))
            {
                return 0;
            }
            return weight;
        }, random);

        // select our new daily set
        int numDaily = Defs.achievements.config.numDaily;
		var groupCountMap = new Dictionary<AchievementGroupDef, int>();
        var categoryCountMap = new Dictionary<AchievementCategoryType, int>();
        // Walks the shuffled pool by index, counting each candidate's group and that group's
        // category; a negative cap means unlimited. Candidates without a group are always kept.
        for (int i = 0; i < numDaily; i++)
        {
            // Filtering stops once the pool has no more than numDaily entries, so the remaining
            // entries are taken without cap checks.
            if (fullPool.Count <= numDaily)
            {
                // less achievements than the daily count
                break;
            }

            var candidate = fullPool[i];
            bool bValidCandidate = true;

            if (candidate.group != null)
            {
                if (groupCountMap.ContainsKey(candidate.group))
                {
                    var newCount = groupCountMap[candidate.group] + 1;
                    var maxCount = candidate.group.maxCountInDailySet;
                    // Example: with maxCountInDailySet 1, the first candidate of a group sets its
                    // count to 1; a second one raises it to 2, which exceeds the cap, so it is
                    // rejected.
                    if (maxCount >= 0 && newCount > maxCount)
                    {
                        bValidCandidate = false;
                    }
                    groupCountMap[candidate.group] = newCount;
                }
                else
                {
                    groupCountMap.Add(candidate.group, 1);
                }

                var category = candidate.group.category;
                if (categoryCountMap.ContainsKey(category))
                {
                    var newCount = categoryCountMap[category] + 1;
                    int maxCount = Defs.achievements.config.dailyMaxCategoryCount[category];
                    if (maxCount >= 0 && newCount > maxCount)
                    {
                        bValidCandidate = false;
                    }
                    categoryCountMap[category] = newCount;
                }
                else
                {
                    categoryCountMap.Add(category, 1);
                }
            }

            // A rejected candidate's counts are rolled back and it is removed. i is decremented so
            // the entry that slid into its slot is checked next; for example, removing index 2
            // moves index 3 to index 2, which is examined next.
            if (!bValidCandidate)
            {
                groupCountMap[candidate.group]--;
                categoryCountMap[candidate.group.category]--;
                fullPool.RemoveAt(i);
                i--;
            }
        }

        // build the daily set as instantiated achievements
        List<Achievement> newDailySet = new List<Achievement>(numDaily);
        // Takes the first numDaily entries, or all of them if the pool is smaller. Null results
        // from Create are dropped, so the set can be shorter than numDaily.
        for (int i = 0; i < numDaily && i < fullPool.Count; i++)
        {
            var todaysPick = fullPool[i];
            var newAchievement = Create(todaysPick);
            if (newAchievement != null)
                newDailySet.Add(newAchievement);
        }

        // build metadata
        Dictionary<string, object> metadata = new Dictionary<string, object>();
        // Summarises the previous daily set through the current daily save's prev link, if there
        // is one.
        AchievementSaves.RootSave.DailySave previousDailySet = saves.currentDailySave.prev;
        if (previousDailySet != null)
        {
            int numComplete = 0;
            int numClaimed = 0;
            int numTotal = 0;
            foreach (var save in previousDailySet.achievements)
            {
                if (save.completed.value)
                    numComplete++;
                if (save.claimed.value)
                    numClaimed++;
            }
            metadata.Add("num_completed_last_reset", numComplete);
            metadata.Add("num_claimed_last_reset", numClaimed);
            metadata.Add("num_total_last_reset", numTotal);
            metadata.Add("last_seed", previousDailySet.seed.value);
        }

        // analytics
        string analyticsType = Constants.Analytics.kEvResetDailyAchievements;
        Dictionary<string, object> analyticsData = new Dictionary<string, object>();
        analyticsData.Add("new_seed", seed);
        analyticsData.Add("num_achievements", newDailySet.Count);
        Analytics.LogEvent(analyticsType, analyticsData);

        return newDailySet;
    }

    /// <summary>
    /// Returns null when no active achievement has that id.
    /// </summary>
    public Achievement GetActive(string id)
    {
        Achievement achievement = null;
        allActive.TryGetValue(id, out achievement);
        return achievement;
    }

    /// <summary>
    /// Rejects an id that is already active and logs an error; otherwise daily definitions also go
    /// into the daily collections. Listen is called last, so the achievement is already registered
    /// when it starts observing.
    /// </summary>
    private void AddActive(Achievement achievement)
    {
        string id = achievement.def.id;
        if (allActive.ContainsKey(id))
        {
            logger.LogError(string.Format("Added duplicate achievement id '{0}'", id));
            return;
        }
        if (achievement.def.daily)
        {
            dailyActiveList.Add(achievement);
            dailyActive.Add(id, achievement);
        }
        allActive.Add(id, achievement);
        allActiveList.Add(achievement);
        achievement.Listen();
    }

    /// <summary>
    /// Maps the definition's condition type to its Achievement subclass, casting the definition to
    /// the matching def type. Custom definitions are built by reflection through a constructor
    /// taking this Achievements and the CustomAchievementDef. A missing conditionType or an
    /// unhandled type yields null, which callers skip.
    /// </summary>
    private Achievement Create(AchievementDef def)
    {
        var type = def.GetConditionType();
        switch (type)
        {
            case AchievementConditionType.Star:
                return new StarAchievement(this, (StarAchievementDef)def);
            case AchievementConditionType.Total:
                return new TotalAchievement(this, (TotalAchievementDef)def);
			case AchievementConditionType.Highscore:
				return new HighscoreAchievement(this, (HighscoreAchievementDef)def);
            case AchievementConditionType.Event:
                return new EventAchievement(this, (EventAchievementDef)def);
            case AchievementConditionType.FinishMinigame:
                return new FinishMinigameAchievement(this, (FinishMinigameAchievementDef)def);
            case AchievementConditionType.Character:
                return new CharacterAchievement(this, (CharacterAchievementDef)def);
            case AchievementConditionType.Card:
                return new CardAchievement(this, (CardAchievementDef)def);
            case AchievementConditionType.Custom:
                var customDef = (CustomAchievementDef)def;
                if (customDef.conditionType == null)
				{
                    return null;
				}
                return (Achievement)System.Activator.CreateInstance(customDef.conditionType, new object[] { this, customDef });
        }
        UnityEngine.Debug.LogError(string.Format("unhandled achievement condition {0}", type));
        return null;
    }

    /// <summary>
    /// Marks the achievement complete in the saves only once; a repeated call returns before saving
    /// or dispatching again.
    /// </summary>
    public void Complete(Achievement achievement)
    {
        if (saves.IsComplete(achievement))
        {
            return;
        }

        saves.Complete(achievement);

        // dispatching the complete event triggers the banner to show
        Observers.system.Dispatch(new SystemObserver.AchievementComplete { achievement = achievement });
    }

    public bool IsComplete(Achievement achievement)
    {
        return saves.IsComplete(achievement);
    }

    /// <summary>
    /// Records the claim, then builds the rewards: one TokenReward of 1 when the definition has no
    /// rewardId, otherwise the reward list looked up by that id. The claimed event is dispatched
    /// before the rewards are granted, and CanClaim is not checked here.
    /// </summary>
    public void Claim(Achievement achievement)
    {
        saves.SaveClaim(achievement);

        var rewards = new List<Reward>();
        if (string.IsNullOrEmpty(achievement.def.rewardId))
        {
            rewards.Add(new TokenReward(1));
        }
        else
        {
            rewards.AddRange(Defs.rewards.Get(achievement.def.rewardId));
        }

        Observers.system.Dispatch(new SystemObserver.AchievementClaimed { achievement = achievement, rewards = rewards });
        Unlockables.rewards.Reward(rewards);
    }

    public bool IsClaimed(Achievement achievement)
    {
        return saves.IsClaimed(achievement);
    }

    /// <summary>
    /// An achievement can be claimed only when it is complete and not yet claimed.
    /// </summary>
    public bool CanClaim(Achievement achievement)
    {
        return IsComplete(achievement) && !IsClaimed(achievement);
    }

    /// <summary>
    /// Orders completed achievements first, then daily before non-daily, then by descending weight;
    /// for example, two incomplete non-daily achievements of weight 5 and 2 sort 5 before 2.
    /// </summary>
    public void Sort(List<Achievement> list)
    {
        list.Sort((a, b) =>
        {
            bool aComplete = IsComplete(a);
            bool bComplete = IsComplete(b);
            if (aComplete != bComplete)
            {
                if (aComplete)
                {
                    return -1;
                }
                else
                {
                    return 1;
                }
            }
            if (a.def.daily != b.def.daily)
            {
                if (a.def.daily)
                {
                    return -1;
                }
                else
                {
                    return 1;
                }
            }
            return b.def.weight.CompareTo(a.def.weight);
        });
    }
}
