// Stand-in for Unity's Social API and Google Play Games (a sign-in service): a local player that
// signs in and out, and scores kept locally (saved games: SavedGames.cs). Unity's own default platform is a plain local one.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		bool authenticated { get; }
		void Authenticate(Action<bool> callback);
	}

	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
		void ReportScore(long score, string board, Action<bool> callback);
		void ShowLeaderboardUI();
	}

	// A signed-in-on-request local player with its scores, for Social's default and Play Games.
	internal class LocalPlayer : ILocalUser
	{
		public bool authenticated { get; internal set; }
		/// <summary>
		/// Sign-in always succeeds at once here, whereas Play Games signs in through its own
		/// screens and can fail.
		/// </summary>
		public void Authenticate(Action<bool> callback)
		{
			authenticated = true;
			callback?.Invoke(true);
		}
	}

	internal class LocalScores
	{
		readonly Dictionary<string, long> best = new Dictionary<string, long>();

		public bool Report(ILocalUser user, long score, string board)
		{
			if (!user.authenticated) return false;
			if (!best.TryGetValue(board, out long old) || score > old) best[board] = score;
			return true;
		}

		/// <summary>
		/// Play Games opens a leaderboard screen; here the scores are only logged.
		/// </summary>
		public void Show()
		{
			foreach (var entry in best) Debug.Log("Leaderboard " + entry.Key + ": " + entry.Value);
		}
	}
}

namespace UnityEngine
{
	public static class Social
	{
		class Local : ISocialPlatform
		{
			readonly LocalPlayer user = new LocalPlayer();
			readonly LocalScores scores = new LocalScores();
			public ILocalUser localUser { get { return user; } }
			public void ReportScore(long score, string board, Action<bool> callback) { callback?.Invoke(scores.Report(user, score, board)); }
			public void ShowLeaderboardUI() { scores.Show(); }
		}

		static ISocialPlatform active;
		public static ISocialPlatform Active { get { return active ?? (active = new Local()); } set { active = value; } }
		public static ILocalUser localUser { get { return Active.localUser; } }
		public static void ReportScore(long score, string board, Action<bool> callback) { Active.ReportScore(score, board, callback); }
		public static void ShowLeaderboardUI() { Active.ShowLeaderboardUI(); }
		internal static void ResetState() { active = null; }
	}
}

namespace GooglePlayGames
{
	public class PlayGamesPlatform : ISocialPlatform
	{
		static PlayGamesPlatform instance;
		readonly LocalPlayer user = new LocalPlayer();
		readonly LocalScores scores = new LocalScores();

		public static PlayGamesPlatform Instance { get { return instance ?? (instance = new PlayGamesPlatform()); } }
		public static PlayGamesPlatform Activate() { UnityEngine.Social.Active = Instance; return Instance; }
		public ILocalUser localUser { get { return user; } }
		public bool IsAuthenticated() { return user.authenticated; }
		public BasicApi.SavedGame.ISavedGameClient SavedGame { get { return new BasicApi.SavedGame.LocalSavedGames(IsAuthenticated); } }
		public void SignOut() { user.authenticated = false; }
		public void ReportScore(long score, string board, Action<bool> callback) { callback?.Invoke(scores.Report(user, score, board)); }
		public void ShowLeaderboardUI() { scores.Show(); }
		internal static void ResetState() { instance = null; }
	}
}
