// Stand-in for the Google Play Games plug-in's PlayGamesPlatform, a sign-in service that is not
// rebuilt: the local player signs in at once; reported scores (the best per leaderboard) and
// achievement progress stay in memory; the leaderboard is printed when it is shown.

using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	public class PlayGamesPlatform : ISocialPlatform
	{
		class LocalUser : ILocalUser
		{
			public bool authenticated;
		}

		class Achievement : IAchievement
		{
			public string id;
			public double percentCompleted;
		}

		static PlayGamesPlatform instance = new PlayGamesPlatform ();
		readonly LocalUser user = new LocalUser ();
		readonly Dictionary<string, long> best = new Dictionary<string, long> ();
		readonly Dictionary<string, Achievement> achievements = new Dictionary<string, Achievement> ();
		string defaultBoard;

		public static PlayGamesPlatform Instance {
			get { return instance; }
		}

		public static void Activate ()
		{
			Engine.Print ("Play Games: activated as the social platform");
		}

		internal static void Reset ()
		{
			instance = new PlayGamesPlatform ();
		}

		public void SetDefaultLeaderboardForUI (string board)
		{
			defaultBoard = board;
		}

		internal ILocalUser localUser {
			get { return user; }
		}

		public void Authenticate (ILocalUser localUser, Action<bool> callback)
		{
			// Sign-in always succeeds here, at once, unlike the real plug-in, where authentication
			// can fail.
			user.authenticated = true;
			Engine.Print ("Play Games: local player signed in");
			callback (true);
		}

		public void ReportScore (long score, string board, Action<bool> callback)
		{
			if (user.authenticated && (!best.TryGetValue (board, out long old) || score > old))
				best [board] = score;
			callback (user.authenticated);
		}

		public void ReportProgress (string achievementID, double progress, Action<bool> callback)
		{
			if (user.authenticated)
				achievements [achievementID] = new Achievement { id = achievementID, percentCompleted = progress };
			callback (user.authenticated);
		}

		public void LoadAchievements (Action<IAchievement[]> callback)
		{
			callback (achievements.Values.ToArray<IAchievement> ());
		}

		public void ShowLeaderboardUI ()
		{
			string board = defaultBoard ?? best.Keys.FirstOrDefault () ?? "";
			Engine.Print ("Play Games leaderboard " + board + ": " + (best.TryGetValue (board, out long score) ? "local player " + score : "no scores"));
		}
	}
}

namespace GooglePlayGames.BasicApi
{
}
