/*
 * Singleton layer over Unity's Social API with Google Play Games as the active platform. It maps
 * minigame and round types to leaderboard ids, using the kids-mode variant when SaveState says so.
 * It also signs the user in, loads scores and user profiles, and posts scores. Awake keeps the
 * first instance across scenes and destroys later copies, and Init activates the platform and
 * starts sign-in. Loaded scores and profiles go into the nested LeaderboardsCache, which merges
 * score lists per board and user scope, keeps profiles by id, and raises the local player's cached
 * score when a post beats it. PreloadAllLeaderboards chains these steps: it loads top scores for
 * each minigame board in both scopes, then fetches the scorers' profiles.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.SocialPlatforms;

using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using GooglePlayGames.OurUtils;

using Minigame = BELMEZA.Minigame;

/// <summary>
/// Leaderboard id strings, a normal and a kids-mode id for each minigame plus one pair for the
/// DumbestOfTheDumb round; Init pairs them into LeaderboardIds.
/// </summary>
public static class MinigameIds
{

    public static string kExtremeHighscores = "YOUR_LEADERBOARD_ID_EXTREME";
    public static string kExtremeHighscoresKids = "YOUR_LEADERBOARD_ID_EXTREME_KIDS";

    public static string kMedievalHighscores = "YOUR_LEADERBOARD_ID_MEDIEVAL";
    public static string kMedievalHighscoresKids = "YOUR_LEADERBOARD_ID_MEDIEVAL_KIDS";

    public static string kOutdoorsHighscores = "YOUR_LEADERBOARD_ID_OUTDOORS";
    public static string kOutdoorsHighscoresKids = "YOUR_LEADERBOARD_ID_OUTDOORS_KIDS";

    public static string kRioHighscores = "YOUR_LEADERBOARD_ID_RIO";
    public static string kRioHighscoresKids = "YOUR_LEADERBOARD_ID_RIO_KIDS";

    public static string kTrackHighscores = "YOUR_LEADERBOARD_ID_TRACK";
    public static string kTrackHighscoresKids = "YOUR_LEADERBOARD_ID_TRACK_KIDS";

    public static string kSpaceHighscores = "YOUR_LEADERBOARD_ID_SPACE";
    public static string kSpaceHighscoresKids = "YOUR_LEADERBOARD_ID_SPACE_KIDS";

    public static string kWaterHighscores = "YOUR_LEADERBOARD_ID_WATER";
    public static string kWaterHighscoresKids = "YOUR_LEADERBOARD_ID_WATER_KIDS";

    public static string kWinterHighscores = "YOUR_LEADERBOARD_ID_WINTER";
    public static string kWinterHighscoresKids = "YOUR_LEADERBOARD_ID_WINTER_KIDS";

    public static string kDOTDHighscores = "YOUR_LEADERBOARD_ID_DOTD";
    public static string kDOTDHighscoresKids = "YOUR_LEADERBOARD_ID_DOTD_KIDS";

}

public class Leaderboards : MonoBehaviour {

    public const int kNumArenaLeaderboards = 11;

    public static Leaderboards instance;

    /// <summary>
    /// Callers get null scores whenever success is false.
    /// </summary>
    public delegate void OnGetScores(bool success, IScore[] scores);
    public delegate void OnGetUserProfiles(IUserProfile[] profiles);

    public struct LeaderboardIds
    {
        public string id;
        public string kidsModeId;
    }

    /// <summary>
    /// minigameIds is looked up by minigame type; roundIds is only consulted when the minigame type
    /// has no entry.
    /// </summary>
    Dictionary<Minigame.MinigameType, LeaderboardIds> minigameIds;
    Dictionary<Minigame.RoundType, LeaderboardIds> roundIds;    

    public LeaderboardsCache cache { get; private set; }

    private DebugLogging logger;
    
    // ACTIVATE

    void Awake()
    {
        logger = new DebugLogging(DebugLogging.DebugTypes.None);

        // The first instance becomes the shared one and survives scene loads; any later copy
        // destroys its whole GameObject.
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(this);
            Init();
        }
        else
        {
            Destroy(gameObject);
        }
    }

    void Init()
    {    
        logger.Log("Initialising Leaderboards...");

        // leaderboard ids to use when setting scores
        minigameIds = new Dictionary<Minigame.MinigameType, LeaderboardIds>();        
        roundIds = new Dictionary<Minigame.RoundType, LeaderboardIds>();

        minigameIds.Add(Minigame.MinigameType.Extreme, new LeaderboardIds{ id = MinigameIds.kExtremeHighscores, kidsModeId = MinigameIds.kExtremeHighscoresKids });
        minigameIds.Add(Minigame.MinigameType.Medieval, new LeaderboardIds{ id = MinigameIds.kMedievalHighscores, kidsModeId = MinigameIds.kMedievalHighscoresKids });
        minigameIds.Add(Minigame.MinigameType.Outdoors, new LeaderboardIds{ id = MinigameIds.kOutdoorsHighscores, kidsModeId = MinigameIds.kOutdoorsHighscoresKids });
        minigameIds.Add(Minigame.MinigameType.Rio, new LeaderboardIds{ id = MinigameIds.kRioHighscores, kidsModeId = MinigameIds.kRioHighscoresKids });
        minigameIds.Add(Minigame.MinigameType.Track, new LeaderboardIds{ id = MinigameIds.kTrackHighscores, kidsModeId = MinigameIds.kTrackHighscoresKids });
        minigameIds.Add(Minigame.MinigameType.Space, new LeaderboardIds{ id = MinigameIds.kSpaceHighscores, kidsModeId = MinigameIds.kSpaceHighscoresKids });
        minigameIds.Add(Minigame.MinigameType.Water, new LeaderboardIds{ id = MinigameIds.kWaterHighscores, kidsModeId = MinigameIds.kWaterHighscoresKids });
        minigameIds.Add(Minigame.MinigameType.Winter, new LeaderboardIds{ id = MinigameIds.kWinterHighscores, kidsModeId = MinigameIds.kWinterHighscoresKids });
                                                
        roundIds.Add(Minigame.RoundType.DumbestOfTheDumb, new LeaderboardIds{ id = MinigameIds.kDOTDHighscores, kidsModeId = MinigameIds.kDOTDHighscoresKids });                        

        PlayGamesPlatform.DebugLogEnabled = false;
        // Activate makes Play Games the active Social platform, so Social.localUser,
        // Social.LoadUsers and Social.ReportScore below go through it; it has to happen before
        // Authenticate.
        PlayGamesPlatform.Activate();              

        cache = new LeaderboardsCache(this);
        
        // Authenticate
        Social.localUser.Authenticate((bool success, string error)=>
        {
            Analytics.LogEvent(Constants.Analytics.kEvSocialAuthenticated, new Dictionary<string, object>
            {
                { "success", success }
            });

            if (success)
            {
                cache.RefreshPersistentHighscores();
				logger.Log( string.Format("Authenticated. id: {0}, username: {1}", Social.localUser.id, Social.localUser.userName ) );				
			}
			else
			{
				// probably not a problem, we tried to sign-in silently. 
				logger.LogWarning("Failed to authenticate. Error: " + error);
			}
        });
    }

    /// <summary>
    /// The minigame type is checked first and the round type only as a fallback. For example, a
    /// DumbestOfTheDumb round played on the Rio minigame posts to the Rio board. Null is returned,
    /// after logging, when neither map has an entry. Kids mode is read from SaveState on every
    /// call.
    /// </summary>
    public string GetMinigameLeaderboardId(Minigame.RoundType roundType, Minigame.MinigameType minigameType)
    {
        LeaderboardIds leaderboardId;

        if ( !minigameIds.TryGetValue( minigameType, out leaderboardId ) && 
            !roundIds.TryGetValue( roundType, out leaderboardId ) )
        {
            logger.LogError(string.Format("Leaderboard id has not been provided for round {0} minigame {1}",
                roundType.ToString(), minigameType.ToString()));
            return null;
        }

        if (SaveState.GetBool("isKidsMode"))
        {
            return leaderboardId.kidsModeId;
        }
        else
        {
            return leaderboardId.id;
        }
    }

    public ILeaderboard GetLeaderboard(string id)
    {
        // Each call makes a new board object with all-time scope; userScope and range are left for
        // callers such as PreloadLeaderboard and LeaderboardsCache.UpdateScore to set.
        ILeaderboard leaderboard = Social.CreateLeaderboard();
        leaderboard.id = id;
        leaderboard.timeScope = TimeScope.AllTime;

        return leaderboard;
    }

    public ILeaderboard GetLeaderboard(Minigame.RoundType roundType, Minigame.MinigameType minigameType)
    {
        var id = GetMinigameLeaderboardId(roundType, minigameType);
        if (id != null)
        {
            return GetLeaderboard(id);
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Needs a signed-in user, otherwise onScores gets (false, null) at once. The leaderboard must
    /// be a PlayGamesLeaderboard, as boards from GetLeaderboard are while Play Games is active,
    /// because it is cast below.
    /// </summary>
    public void GetScores(ILeaderboard leaderboard, OnGetScores onScores = null)
    {
        // Runs once HandleLoadingScores has filled leaderboard.scores; the scores are merged into
        // the cache, and passed on only when success is true.
        var onScoresLoaded = new System.Action<bool>((bool success)=> 
        {            
            var scores = leaderboard.scores;
            // get the leaderboards that the leaderboard has updated
            cache.AddScores(leaderboard, scores);
            
            if (onScores != null)
            { 
                onScores(success, success ? scores : null); 
            }
        });
        
        if (!IsSignedIn())
        {
            logger.LogError("Can only load scores if user is authenticated");
            if (onScores != null) { onScores(false, null); }
            return;
        }

        LeaderboardTimeSpan timeScope;        
        // Social time scopes map to the Play Games spans, and any scope not listed falls back to
        // all time.
        switch (leaderboard.timeScope)
        {
            case TimeScope.AllTime:
                timeScope = LeaderboardTimeSpan.AllTime;
                break;

            case TimeScope.Week:
                timeScope = LeaderboardTimeSpan.Weekly;
                break;

            case TimeScope.Today:
                timeScope = LeaderboardTimeSpan.Daily;
                break;
            default:
                timeScope = LeaderboardTimeSpan.AllTime;
                break;
        }

        // Initiate loading, callback is needed even if the request fails.		
        ((PlayGamesLeaderboard)leaderboard).loading = true;

        logger.Log( string.Format("LoadScores, board={0} callback is {1}", leaderboard, onScoresLoaded ) );        

        PlayGamesPlatform.Instance.LoadScores(
            leaderboard.id,
            LeaderboardStart.TopScores,
            leaderboard.range.count > 0 ? leaderboard.range.count : 25,
            leaderboard.userScope == UserScope.FriendsOnly ? LeaderboardCollection.Social : LeaderboardCollection.Public,
            timeScope,
            (LeaderboardScoreData scoreData) =>
            {
                PlayGamesPlatform.Instance.HandleLoadingScores(
                    (PlayGamesLeaderboard)leaderboard,
                    scoreData,
                    onScoresLoaded );
            });        
    }

    /// <summary>
    /// With cached true, ids already in the cache are answered from it and only the rest are
    /// requested. If every id was cached and onGet is set, it returns without any request. Newly
    /// loaded profiles are stored in the cache and appended after the cached ones, so the result
    /// order can differ from userIds.
    /// </summary>
    public void GetUserProfiles(string[] userIds, OnGetUserProfiles onGet = null, bool cached = true)
    {                
        var profiles = new List<IUserProfile>();

        if(cached)
        {
            // check the cache first
            var loadIds = new List<string>();
            for (int i = 0; i < userIds.Length; i++)
            {
                IUserProfile profile;
                if ( instance.cache.GetUserProfile( userIds[i], out profile )) 
                {
                    profiles.Add(profile);
                }
                else 
                {
                    loadIds.Add(userIds[i]);
                }
            }
            userIds = loadIds.ToArray();
            if(userIds.Length == 0 && onGet != null)
            {
                onGet.Invoke(profiles.ToArray());
                return;
            }
        }                

        Social.LoadUsers(userIds, (IUserProfile[] newProfiles)=>
        {
            cache.AddProfiles(newProfiles);
            profiles.AddRange(newProfiles);
            if (onGet != null) { onGet(profiles.ToArray()); }
        });
    }

    /// <summary>
    /// Does nothing when no board id exists; GetMinigameLeaderboardId has already logged that case.
    /// </summary>
    public void PostMinigameScore(Minigame.RoundType roundType, Minigame.MinigameType minigameType, int score)
    {
        var id = GetMinigameLeaderboardId(roundType, minigameType);
        if (id != null)
        {
            PostScore(score, id);
        }
    }

    /// <summary>
    /// Needs an authenticated user and a live PlayGamesPlatform instance. The cache is updated
    /// before the report is sent, whatever the report's outcome.
    /// </summary>
    public void PostScore(int score, string id)
    {
        if (!Social.localUser.authenticated)
        {
            Debug.LogError("Failed to post score because the user is not yet authenticated");
            return;
        }

        if (PlayGamesPlatform.Instance == null)
        {
            Debug.LogError("Failed to post score because PlayGamesPlatform is null");
            return;
        }

        cache.UpdateScore(Social.localUser.id, id, score);

        Social.ReportScore(score, id, (bool success) =>
        {
            if (success)
            {
                logger.Log(string.Format("Posted score to leaderboard {0} with score {1}", id, score));
            }
            else
            {
                Debug.LogError(string.Format("Failed to post score ({0}) to leaderboard ({1})", score, id));            
            }
        });
    }

    public bool IsSignedIn()
    {
        return Social.localUser.authenticated;
    }

    /// <summary>
    /// Scores are keyed by board id together with user scope, so the global and friends lists of
    /// one board are separate entries; profiles are keyed by user id.
    /// </summary>
    public class LeaderboardsCache
    {
        readonly Leaderboards parent;

        Dictionary<KeyValuePair<string, UserScope>, List<IScore>> leaderboardScores;
        Dictionary<string, IUserProfile> userProfiles;

        public LeaderboardsCache(Leaderboards parent)
        {
            this.parent = parent;
            leaderboardScores = new Dictionary<KeyValuePair<string, UserScope>, List<IScore>>();
            userProfiles = new Dictionary<string, IUserProfile>();
        }

        private KeyValuePair<string, UserScope> GetScoresKey(ILeaderboard leaderboard)
        {
            return new KeyValuePair<string, UserScope>(leaderboard.id, leaderboard.userScope);
        }

        public IScore[] GetScores(ILeaderboard leaderboard)
        {
            List<IScore> scores = null;
            leaderboardScores.TryGetValue(GetScoresKey(leaderboard), out scores);
            // Returns a new array each time, or null if this board and scope were never loaded.
            return scores != null ? scores.ToArray() : null;
        }

        /// <summary>
        /// The first load for a key stores a copy of the scores. Later loads merge per userID and
        /// keep the higher value; e.g. cached A:100 with incoming A:90 and B:50 keeps A at 100 and
        /// appends B:50. The list is never re-sorted or trimmed.
        /// </summary>
        public void AddScores(ILeaderboard leaderboard, IScore[] scores)
        {
            var key = GetScoresKey(leaderboard);

            List<IScore> ownScores = null;
            if(leaderboardScores.TryGetValue(key, out ownScores))
            {                
                for(int i=0; i<scores.Length; ++i)
                {
                    var score = scores[i];
                    var foundScoreIndex = ownScores.FindIndex((s)=>
                    {
                        return s.userID == score.userID;
                    });

                    if(foundScoreIndex >= 0)
                    {
                        // there exist score for this user already                        
                        if(score.value > ownScores[foundScoreIndex].value)
                        {
                            // well this score is higher, replace it
                            ownScores[foundScoreIndex] = score;
                        }
                    }
                    else
                    {
                        // this is a new score, add it
                        ownScores.Add(score);
                    }
                }
            }
            else
            {
                leaderboardScores[key] = new List<IScore>(scores);
            }
        }
        
        public bool GetUserProfile(string userId, out IUserProfile profile)
        {
            return userProfiles.TryGetValue(userId, out profile);
        }

        /// <summary>
        /// A profile whose id is already stored replaces the stored one.
        /// </summary>
        public void AddProfiles(IUserProfile[] profiles)
        {
            for (int i = 0; i < profiles.Length; ++i)
            {
                var profile = profiles[i];
                userProfiles[profile.id] = profile;
            }
        }

        /// <summary>
        /// Both scopes are tried because a post does not say which cached list holds the user; each
        /// call changes only lists that are already cached.
        /// </summary>
        public void UpdateScore(string userId, string leaderboardId, int score)
        {
            // we don't know if the score needs to be saved in friends only or public leaderboards
            var leaderboard = parent.GetLeaderboard(leaderboardId);
            leaderboard.userScope = UserScope.Global;

            UpdateScore(userId, leaderboard, score);

            leaderboard = parent.GetLeaderboard(leaderboardId);
            leaderboard.userScope = UserScope.FriendsOnly;

            UpdateScore(userId, leaderboard, score);
        }

        /// <summary>
        /// Changes only an existing entry for this user, and only when the new score is equal or
        /// higher; e.g. cached 120 and posted 100 returns false. A user missing from the list is
        /// not added. It stops at the first matching entry.
        /// </summary>
        public bool UpdateScore(string userId, ILeaderboard leaderboard, int score)
        {
            List<IScore> scores;
            if(!leaderboardScores.TryGetValue(GetScoresKey(leaderboard), out scores))
            {
                return false;
            }

            foreach(var userScore in scores)
            {
                if(userScore.userID == userId && score >= userScore.value)
                {
                    userScore.value = score;
                    return true;
                }
            }

            return false;
        }

        public void Clear()
        {
            leaderboardScores.Clear();
            userProfiles.Clear();
        }

        /// <summary>
        /// Covers only the boards in minigameIds, not the round boards; kids mode is read for each
        /// board.
        /// </summary>
        public void PreloadAllLeaderboards()
        {
            foreach (var minigameId in parent.minigameIds.Values)
            { 
                var id = minigameId.id;
                if( SaveState.GetBool("isKidsMode") )
                {
                    id = minigameId.kidsModeId;
                }

                PreloadLeaderboard(id, UserScope.Global);
                PreloadLeaderboard(id, UserScope.FriendsOnly);
            }
        }

        /// <summary>
        /// Asks for the top 8 scores of one board in one scope; on success the scorers' profiles
        /// are loaded through the cache, and failures end here without a callback.
        /// </summary>
        private void PreloadLeaderboard(string id, UserScope userScope)
        {
            var leaderboard = parent.GetLeaderboard(id);
            leaderboard.range = new Range(1, 8);
            leaderboard.userScope = userScope;

            parent.GetScores(leaderboard, (bool success, IScore[] scores)=>{
                if (!success || scores == null)
                {
                    return;
                }
                var userIds = new string[scores.Length];
                for (int i = 0; i < scores.Length; i++)
                {
                    userIds[i] = scores[i].userID;
                }
                parent.GetUserProfiles(userIds, null, true);
            });
        }
        
        public void RefreshPersistentHighscores()
        {            
        }
    }
}
