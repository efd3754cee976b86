// Stand-in for the Google Play Games plugin (sign-in service): the saved-game client; saved games are kept in memory.
using System;
using System.Collections.Generic;

namespace GooglePlayGames.BasicApi.SavedGame {

	/// <summary>
	/// Only three statuses here; the real plugin also defines timeout and internal errors, which
	/// this stub never reports.
	/// </summary>
	public enum SavedRequestStatus {
		Success = 1,
		AuthenticationError = -3,
		BadInputError = -4
	}

	public enum ConflictResolutionStrategy {
		UseLongestPlaytime
	}

	public interface ISavedGameMetadata {
		bool IsOpen { get; }
		string Filename { get; }
		TimeSpan TotalTimePlayed { get; }
	}

	public struct SavedGameMetadataUpdate {

		/// <summary>
		/// Keeps only the played time; the real update can also carry a description and a cover
		/// image.
		/// </summary>
		internal TimeSpan? playedTime;

		public struct Builder {
			private TimeSpan? mPlayedTime;

			public Builder WithUpdatedPlayedTime(TimeSpan playedTime) {
				mPlayedTime = playedTime;
				return this;
			}

			public SavedGameMetadataUpdate Build() {
				return new SavedGameMetadataUpdate { playedTime = mPlayedTime };
			}
		}
	}

	public interface ISavedGameClient {
		void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy, Action<SavedRequestStatus, ISavedGameMetadata> callback);
		void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedRequestStatus, byte[]> completedCallback);
		void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData, Action<SavedRequestStatus, ISavedGameMetadata> callback);
	}

	internal class SavedGameMetadata : ISavedGameMetadata {

		public bool IsOpen { get; internal set; }
		public string Filename { get; private set; }
		public TimeSpan TotalTimePlayed { get; private set; }

		internal SavedGameMetadata(string filename, bool isOpen, TimeSpan played) {
			Filename = filename;
			IsOpen = isOpen;
			TotalTimePlayed = played;
		}
	}

	// the player's saved games, by file name; callbacks are called at once
	internal class SavedGameClient : ISavedGameClient {

		private Dictionary<string, byte[]> mFiles = new Dictionary<string, byte[]>();
		private Dictionary<string, TimeSpan> mPlayed = new Dictionary<string, TimeSpan>();
		private Func<bool> mSignedIn;

		internal SavedGameClient(Func<bool> signedIn) {
			mSignedIn = signedIn;
		}

		// an open file that does not exist yet is created empty
		public void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy, Action<SavedRequestStatus, ISavedGameMetadata> callback) {
			if (!mSignedIn()) {
				callback(SavedRequestStatus.AuthenticationError, null);
				return;
			}
			if (string.IsNullOrEmpty(filename)) {
				callback(SavedRequestStatus.BadInputError, null);
				return;
			}
			// Data source and strategy are ignored here, as a single in-memory copy per name never
			// conflicts; the real client resolves conflicting cloud copies by the strategy.
			if (!mFiles.ContainsKey(filename)) {
				mFiles[filename] = new byte[0];
				mPlayed[filename] = TimeSpan.Zero;
			}
			callback(SavedRequestStatus.Success, new SavedGameMetadata(filename, true, mPlayed[filename]));
		}

		public void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedRequestStatus, byte[]> completedCallback) {
			if (!mSignedIn()) {
				completedCallback(SavedRequestStatus.AuthenticationError, null);
				return;
			}
			SavedGameMetadata game = metadata as SavedGameMetadata;
			if (game == null || !game.IsOpen) {
				completedCallback(SavedRequestStatus.BadInputError, null);
				return;
			}
			completedCallback(SavedRequestStatus.Success, (byte[])mFiles[game.Filename].Clone());
		}

		// the commit closes the metadata; open the file again to write it again
		public void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData, Action<SavedRequestStatus, ISavedGameMetadata> callback) {
			if (!mSignedIn()) {
				callback(SavedRequestStatus.AuthenticationError, null);
				return;
			}
			SavedGameMetadata game = metadata as SavedGameMetadata;
			if (game == null || !game.IsOpen || updatedBinaryData == null) {
				callback(SavedRequestStatus.BadInputError, null);
				return;
			}
			mFiles[game.Filename] = (byte[])updatedBinaryData.Clone();
			if (updateForMetadata.playedTime.HasValue)
				mPlayed[game.Filename] = updateForMetadata.playedTime.Value;
			game.IsOpen = false;
			callback(SavedRequestStatus.Success, new SavedGameMetadata(game.Filename, false, mPlayed[game.Filename]));
		}
	}
}
