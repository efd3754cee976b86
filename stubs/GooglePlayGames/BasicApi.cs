// Stand-in for the Google Play Games plugin (sign-in service): the client configuration and data source of GooglePlayGames.BasicApi.
namespace GooglePlayGames.BasicApi {

	public enum DataSource {
		ReadCacheOrNetwork
	}

	public struct PlayGamesClientConfiguration {

		private bool mEnableSavedGames;

		public bool EnableSavedGames {
			get { return mEnableSavedGames; }
		}

		public struct Builder {

			private bool mEnableSavedGames;

			public Builder EnableSavedGames() {
				mEnableSavedGames = true;
				return this;
			}

			public PlayGamesClientConfiguration Build() {
				PlayGamesClientConfiguration config = new PlayGamesClientConfiguration();
				config.mEnableSavedGames = mEnableSavedGames;
				return config;
			}
		}
	}
}
