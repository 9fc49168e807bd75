// Stands in for Google Play Games' user, score and leaderboard types: a local user and leaderboards kept on this machine.
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesUserProfile : IUserProfile
    {
        public string id { get; private set; }
        public string userName { get; private set; }

        internal PlayGamesUserProfile(string id, string userName)
        {
            this.id = id;
            this.userName = userName;
        }
    }

    public class PlayGamesLocalUser : PlayGamesUserProfile, ILocalUser
    {
        public bool authenticated { get; private set; }

        internal PlayGamesLocalUser() : base(PlayGamesPlatform.LocalUserId, PlayGamesPlatform.LocalUserName)
        {
        }

        public void Authenticate(System.Action<bool, string> callback)
        {
            authenticated = true;
            if (callback != null)
            {
                callback(true, null);
            }
        }
    }

    public class PlayGamesScore : IScore
    {
        public string leaderboardID { get; private set; }
        public string userID { get; private set; }
        public long value { get; set; }

        internal PlayGamesScore(string leaderboardID, string userID, long value)
        {
            this.leaderboardID = leaderboardID;
            this.userID = userID;
            this.value = value;
        }
    }

    public class PlayGamesLeaderboard : ILeaderboard
    {
        private IScore[] mScoreList = new IScore[0];

        public string id { get; set; }
        public UserScope userScope { get; set; }
        public Range range { get; set; }
        public TimeScope timeScope { get; set; }
        public bool loading { get; set; }

        public IScore[] scores
        {
            get { return mScoreList; }
        }

        public PlayGamesLeaderboard(string id)
        {
            this.id = id;
        }

        internal void SetScores(IScore[] scores)
        {
            mScoreList = scores ?? new IScore[0];
        }
    }
}
