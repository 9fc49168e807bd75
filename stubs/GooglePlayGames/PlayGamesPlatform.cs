// Stands in for Google Play Games' PlayGamesPlatform: the Social platform, signed in locally, with leaderboards kept in PlayerPrefs (best score of the local user).
using System.Collections.Generic;
using System.Globalization;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        internal const string LocalUserId = "local";
        internal const string LocalUserName = "local";
        private const string ScorePrefsKey = "PlayGames.score.";

        private static PlayGamesPlatform sInstance;

        private readonly PlayGamesLocalUser mLocalUser = new PlayGamesLocalUser();

        public static bool DebugLogEnabled { get; set; }

        public static PlayGamesPlatform Instance
        {
            get
            {
                if (sInstance == null)
                {
                    sInstance = new PlayGamesPlatform();
                }
                return sInstance;
            }
        }

        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        public ILocalUser localUser
        {
            get { return mLocalUser; }
        }

        public ILeaderboard CreateLeaderboard()
        {
            return new PlayGamesLeaderboard(null);
        }

        public void ReportScore(long score, string board, System.Action<bool> callback)
        {
            if (!mLocalUser.authenticated)
            {
                callback?.Invoke(false);
                return;
            }
            long best;
            if (!TryGetStoredScore(board, out best) || score > best)
            {
                PlayerPrefs.SetString(ScorePrefsKey + board, score.ToString(CultureInfo.InvariantCulture));
                PlayerPrefs.Save();
            }
            callback?.Invoke(true);
        }

        public void LoadScores(string leaderboardId, LeaderboardStart start, int rowCount, LeaderboardCollection collection,
            LeaderboardTimeSpan timeSpan, System.Action<LeaderboardScoreData> callback)
        {
            LeaderboardScoreData data = new LeaderboardScoreData(leaderboardId);
            data.Valid = mLocalUser.authenticated;
            long best;
            if (data.Valid && rowCount > 0 && TryGetStoredScore(leaderboardId, out best))
            {
                data.Scores = new IScore[] { new PlayGamesScore(leaderboardId, LocalUserId, best) };
            }
            callback(data);
        }

        public void HandleLoadingScores(PlayGamesLeaderboard board, LeaderboardScoreData scoreData, System.Action<bool> callback)
        {
            board.SetScores(scoreData.Scores);
            board.loading = false;
            callback(scoreData.Valid);
        }

        public void LoadUsers(string[] userIds, System.Action<IUserProfile[]> callback)
        {
            List<IUserProfile> profiles = new List<IUserProfile>();
            foreach (string userId in userIds)
            {
                if (userId == LocalUserId)
                {
                    profiles.Add(mLocalUser);
                }
            }
            callback(profiles.ToArray());
        }

        private static bool TryGetStoredScore(string board, out long score)
        {
            score = 0;
            return PlayerPrefs.HasKey(ScorePrefsKey + board)
                && long.TryParse(PlayerPrefs.GetString(ScorePrefsKey + board), NumberStyles.Integer, CultureInfo.InvariantCulture, out score);
        }
    }
}
