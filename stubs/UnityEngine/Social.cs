// Stand-in for UnityEngine.SocialPlatforms (leaderboard/user interfaces) and UnityEngine.Social, which forwards to Social.Active.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
	public enum UserScope
	{
		Global = 0,
		FriendsOnly = 1
	}

	public enum TimeScope
	{
		Today = 0,
		Week = 1,
		AllTime = 2
	}

	public struct Range
	{
		public int from;
		public int count;

		public Range(int fromValue, int valueCount)
		{
			from = fromValue;
			count = valueCount;
		}
	}

	public interface IUserProfile
	{
		string userName { get; }
		string id { get; }
	}

	public interface ILocalUser : IUserProfile
	{
		bool authenticated { get; }
		void Authenticate(Action<bool, string> callback);
	}

	public interface IScore
	{
		string userID { get; }
		long value { get; set; }
	}

	public interface ILeaderboard
	{
		string id { get; set; }
		UserScope userScope { get; set; }
		Range range { get; set; }
		TimeScope timeScope { get; set; }
		IScore[] scores { get; }
	}

	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
		void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback);
		void ReportScore(long score, string board, Action<bool> callback);
		ILeaderboard CreateLeaderboard();
	}
}

namespace UnityEngine
{
	public static class Social
	{
		// The platform the calls below go to; installed by the platform plug-in (PlayGamesPlatform.Activate()).
		public static ISocialPlatform Active { get; set; }

		public static ILocalUser localUser { get { return Active.localUser; } }

		public static void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback)
		{
			Active.LoadUsers(userIDs, callback);
		}

		public static void ReportScore(long score, string board, Action<bool> callback)
		{
			Active.ReportScore(score, board, callback);
		}

		public static ILeaderboard CreateLeaderboard()
		{
			return Active.CreateLeaderboard();
		}
	}
}
