// Stand-in for Unity's Social API (UnityEngine.Social and UnityEngine.SocialPlatforms): a sign-in
// service is not rebuilt. Social.Active is the one sign-in stand-in (PlayGamesPlatform.Instance)
// from the start; it signs the local player in, keeps reported scores and achievement progress in
// memory and prints the leaderboard when it is shown.

using System;
using GooglePlayGames;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
	}

	public interface IAchievement
	{
	}

	public interface ISocialPlatform
	{
		void Authenticate (ILocalUser user, Action<bool> callback);
		void ReportScore (long score, string board, Action<bool> callback);
		void LoadAchievements (Action<IAchievement[]> callback);
	}
}

namespace UnityEngine
{
	public static class Social
	{
		public static ISocialPlatform Active {
			get { return PlayGamesPlatform.Instance; }
		}

		public static ILocalUser localUser {
			get { return PlayGamesPlatform.Instance.localUser; }
		}

		public static void ReportScore (long score, string board, Action<bool> callback)
		{
			Active.ReportScore (score, board, callback);
		}

		public static void ReportProgress (string achievementID, double progress, Action<bool> callback)
		{
			PlayGamesPlatform.Instance.ReportProgress (achievementID, progress, callback);
		}

		public static void ShowLeaderboardUI ()
		{
			PlayGamesPlatform.Instance.ShowLeaderboardUI ();
		}
	}
}
