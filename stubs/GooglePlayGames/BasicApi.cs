// Stands in for Google Play Games' GooglePlayGames.BasicApi leaderboard types.
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames.BasicApi
{
    public enum LeaderboardStart
    {
        TopScores = 1,
        PlayerCentered = 2
    }

    public enum LeaderboardCollection
    {
        Public = 1,
        Social = 2
    }

    public enum LeaderboardTimeSpan
    {
        Daily = 1,
        Weekly = 2,
        AllTime = 3
    }

    public class LeaderboardScoreData
    {
        public string Id { get; private set; }
        public bool Valid { get; internal set; }
        public IScore[] Scores { get; internal set; }

        internal LeaderboardScoreData(string id)
        {
            Id = id;
            Scores = new IScore[0];
        }
    }
}
