using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;

// Google Play Games: sign-in, achievements, leaderboards and the cloud save of the user data.
public class FBGooglePlayGames {

	private const string SAVED_GAME_NAME = "ff2_progress";

	private static FBGooglePlayGames mInstance;

	/// <summary>
	/// The first access creates the instance, and with it configures and activates the platform.
	/// </summary>
	public static FBGooglePlayGames Instance {
		get {
			if (mInstance == null)
				mInstance = new FBGooglePlayGames();
			return mInstance;
		}
	}

	private FFUserData mUserData;

	// the time played since the last save, added to the saved game's at each save
	private Stopwatch mPlayTime = Stopwatch.StartNew();

	// what the service last answered to each call, in the order of the first call
	private List<string> mCalls = new List<string>();
	private Dictionary<string, string> mAnswers = new Dictionary<string, string>();

	private FBGooglePlayGames() {
		PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder()
			.EnableSavedGames()
			.Build();
		// Saved games have to be enabled in this configuration for SaveProgress and LoadFromCloud;
		// it is set before Activate.
		PlayGamesPlatform.InitializeInstance(config);
		PlayGamesPlatform.Activate();
	}

	/// <summary>
	/// Must come before SaveProgress or LoadFromCloud, which otherwise only record "no user data".
	/// </summary>
	public void InitUserData(FFUserData userData) {
		mUserData = userData;
	}

	public bool Authenticated {
		get { return PlayGamesPlatform.Instance.IsAuthenticated(); }
	}

	public void Authenticate() {
		PlayGamesPlatform.Instance.Authenticate((bool success) => {
			answer("sign in", success);
		});
	}

	public void SignOut() {
		PlayGamesPlatform.Instance.SignOut();
		answer("sign out", true);
	}

	public void ShowAchievementsUI() {
		if (!checkSignedIn("achievements UI"))
			return;
		PlayGamesPlatform.Instance.ShowAchievementsUI();
		setAnswer("achievements UI", "shown");
	}

	public void ShowLeaderboardUI(string id) {
		if (!checkSignedIn("leaderboard UI " + id))
			return;
		PlayGamesPlatform.Instance.ShowLeaderboardUI(id);
		setAnswer("leaderboard UI " + id, "shown");
	}

	public void UnlockAchievement(string id) {
		// Each achievement id gets its own line in DebugInfo; a later call replaces that line's
		// answer.
		string call = "unlock " + id;
		if (!checkSignedIn(call))
			return;
		// Progress of 100 unlocks the achievement.
		PlayGamesPlatform.Instance.ReportProgress(id, 100.0, (bool success) => {
			answer(call, success);
		});
	}

	public void IncrementAchievement(string id, int steps) {
		string call = "increment " + id;
		if (!checkSignedIn(call))
			return;
		PlayGamesPlatform.Instance.IncrementAchievement(id, steps, (bool success) => {
			answer(call, success);
		});
	}

	public void PostScoreToLeaderBoard(string id, long score, Action<bool> callback) {
		string call = "score " + id;
		// The callback gets false at once, so it is called whether or not the player is signed in.
		if (!checkSignedIn(call)) {
			if (callback != null)
				callback(false);
			return;
		}
		PlayGamesPlatform.Instance.ReportScore(score, id, (bool success) => {
			answer(call, success);
			if (callback != null)
				callback(success);
		});
	}

	// writes the user data's save string to the saved game
	public void SaveProgress() {
		openSavedGame("save", (ISavedGameClient client, ISavedGameMetadata game) => {
			// MergeWithCloud has to decode these bytes with the same Encoding.Default.
			byte[] data = Encoding.Default.GetBytes(mUserData.ToSaveString());
			SavedGameMetadataUpdate update = new SavedGameMetadataUpdate.Builder()
				.WithUpdatedPlayedTime(game.TotalTimePlayed + mPlayTime.Elapsed)
				.Build();
			// Restarted as soon as it is counted, so a later save does not add the same time
			// again.
			mPlayTime.Restart();
			client.CommitUpdate(game, update, data, (SavedRequestStatus commitStatus, ISavedGameMetadata saved) => {
				setAnswer("save", commitStatus == SavedRequestStatus.Success ? "ok" : "write " + commitStatus);
			});
		});
	}

	// reads the saved game and merges it into the user data
	public void LoadFromCloud() {
		openSavedGame("load", (ISavedGameClient client, ISavedGameMetadata game) => {
			client.ReadBinaryData(game, (SavedRequestStatus readStatus, byte[] data) => {
				if (readStatus != SavedRequestStatus.Success) {
					setAnswer("load", "read " + readStatus);
					return;
				}
				// a new saved game is empty: nothing to merge
				if (data.Length == 0) {
					setAnswer("load", "empty");
					return;
				}
				mUserData.MergeWithCloud(data);
				setAnswer("load", "ok");
			});
		});
	}

	// opens the saved game for the user data, then hands it on
	private void openSavedGame(string call, Action<ISavedGameClient, ISavedGameMetadata> opened) {
		if (!checkSignedIn(call))
			return;
		if (mUserData == null) {
			setAnswer(call, "no user data");
			return;
		}
		ISavedGameClient client = PlayGamesPlatform.Instance.SavedGame;
		// When versions conflict, the plugin keeps the one with the longest played time.
		client.OpenWithAutomaticConflictResolution(SAVED_GAME_NAME, DataSource.ReadCacheOrNetwork,
			ConflictResolutionStrategy.UseLongestPlaytime, (SavedRequestStatus status, ISavedGameMetadata game) => {
				if (status != SavedRequestStatus.Success) {
					setAnswer(call, "open " + status);
					return;
				}
				opened(client, game);
			});
	}

	// signed in or not, the user data, then one line a call: "unlock ID: ok"
	public string DebugInfo() {
		StringBuilder text = new StringBuilder();
		text.Append(Authenticated ? "signed in" : "not signed in");
		if (mUserData != null)
			text.Append("\ndata: ").Append(mUserData.ToSaveString());
		foreach (string call in mCalls)
			text.Append('\n').Append(call).Append(": ").Append(mAnswers[call]);
		return text.ToString();
	}

	private bool checkSignedIn(string call) {
		if (Authenticated)
			return true;
		setAnswer(call, "not signed in");
		return false;
	}

	private void answer(string call, bool success) {
		setAnswer(call, success ? "ok" : "failed");
	}

	private void setAnswer(string call, string text) {
		// A call keeps the place of its first answer; later answers only replace the text.
		if (!mAnswers.ContainsKey(call))
			mCalls.Add(call);
		mAnswers[call] = text;
	}
}
