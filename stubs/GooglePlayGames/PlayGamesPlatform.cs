// Stand-in for the Google Play Games plugin (sign-in service): sign-in succeeds for a local player, callbacks are called at once; achievements, leaderboard scores and saved games are kept in memory.
using System;
using System.Collections.Generic;
using System.Text;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine;

namespace GooglePlayGames {

	public class PlayGamesPlatform {

		private static PlayGamesPlatform sInstance;

		// the player's data on the service: it outlives sign-out and a new platform instance
		private static List<Achievement> sAchievements = new List<Achievement>();
		private static Dictionary<string, long> sBestScores = new Dictionary<string, long>();
		private static SavedGameClient sSavedGameClient;

		private class Achievement {
			public string id;
			public bool unlocked;
			public int steps;
		}

		private PlayGamesClientConfiguration mConfiguration;
		private bool mAuthenticated;

		private PlayGamesPlatform(PlayGamesClientConfiguration configuration) {
			mConfiguration = configuration;
		}

		public static PlayGamesPlatform Instance {
			get {
				if (sInstance == null)
					sInstance = new PlayGamesPlatform(new PlayGamesClientConfiguration());
				return sInstance;
			}
		}

		public static void InitializeInstance(PlayGamesClientConfiguration configuration) {
			sInstance = new PlayGamesPlatform(configuration);
		}

		// makes this the social platform (there is no UnityEngine.Social here)
		public static PlayGamesPlatform Activate() {
			return Instance;
		}

		public void Authenticate(Action<bool> callback) {
			mAuthenticated = true;
			if (callback != null)
				callback(true);
		}

		public bool IsAuthenticated() {
			return mAuthenticated;
		}

		public void SignOut() {
			mAuthenticated = false;
		}

		// 100 unlocks the achievement, less does not
		public void ReportProgress(string achievementID, double progress, Action<bool> callback) {
			bool ok = mAuthenticated && !string.IsNullOrEmpty(achievementID) && progress >= 100;
			if (ok)
				getAchievement(achievementID).unlocked = true;
			if (callback != null)
				callback(ok);
		}

		public void IncrementAchievement(string achievementID, int steps, Action<bool> callback) {
			bool ok = mAuthenticated && !string.IsNullOrEmpty(achievementID) && steps > 0;
			if (ok)
				getAchievement(achievementID).steps += steps;
			if (callback != null)
				callback(ok);
		}

		// the board keeps the player's best (highest) score
		public void ReportScore(long score, string board, Action<bool> callback) {
			bool ok = mAuthenticated && !string.IsNullOrEmpty(board);
			if (ok) {
				long best;
				if (!sBestScores.TryGetValue(board, out best) || score > best)
					sBestScores[board] = score;
			}
			if (callback != null)
				callback(ok);
		}

		// the UI is a log line of what it would show
		public void ShowAchievementsUI() {
			if (!mAuthenticated) {
				Debug.Log("Play Games: ShowAchievementsUI can only be called after authentication.");
				return;
			}
			StringBuilder text = new StringBuilder("Play Games achievements:");
			if (sAchievements.Count == 0)
				text.Append(" none");
			for (int i = 0; i < sAchievements.Count; i++) {
				Achievement a = sAchievements[i];
				text.Append(i == 0 ? " " : ", ").Append(a.id);
				if (a.unlocked)
					text.Append(" unlocked");
				if (a.steps > 0)
					text.Append(" ").Append(a.steps).Append(" steps");
			}
			Debug.Log(text.ToString());
		}

		public void ShowLeaderboardUI(string leaderboardId) {
			if (!mAuthenticated) {
				Debug.Log("Play Games: ShowLeaderboardUI can only be called after authentication.");
				return;
			}
			long best;
			if (sBestScores.TryGetValue(leaderboardId ?? "", out best))
				Debug.Log("Play Games leaderboard " + leaderboardId + ": " + best);
			else
				Debug.Log("Play Games leaderboard " + leaderboardId + ": no score");
		}

		// null until the player is signed in; saved games must be enabled in the configuration
		public ISavedGameClient SavedGame {
			get {
				if (!mConfiguration.EnableSavedGames)
					throw new InvalidOperationException("You must enable saved games before it can be used. See PlayGamesClientConfiguration.Builder.EnableSavedGames.");
				if (!mAuthenticated)
					return null;
				if (sSavedGameClient == null)
					sSavedGameClient = new SavedGameClient(() => sInstance != null && sInstance.mAuthenticated);
				return sSavedGameClient;
			}
		}

		private static Achievement getAchievement(string id) {
			Achievement a = sAchievements.Find(x => x.id == id);
			if (a == null) {
				a = new Achievement();
				a.id = id;
				sAchievements.Add(a);
			}
			return a;
		}
	}
}
