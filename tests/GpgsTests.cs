/*
 * exercises the Play Games sign-in, saved game, achievement and leaderboard buttons of the
 * TestGPGs scene and reads the results from its txtDebug and txtLogin texts; SampleUserData's
 * merge is tested on its own.
 */
using System;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine.UI;
using Xunit;

public class GpgsTests
{
	static string text(Game game, string name)
	{
		return game.find(name).GetComponent<Text>().text;
	}

	// the saved game's played time, as the service keeps it
	static TimeSpan playedTime()
	{
		TimeSpan played = TimeSpan.Zero;
		// played is set only inside the callback, so Zero comes back if the callback has not run
		// by the time this call returns.
		PlayGamesPlatform.Instance.SavedGame.OpenWithAutomaticConflictResolution("ff2_progress", DataSource.ReadCacheOrNetwork,
			ConflictResolutionStrategy.UseLongestPlaytime, (status, game) => played = game.TotalTimePlayed);
		return played;
	}

	static Game signedIn()
	{
		Game game = Play.start("TestGPGs");
		// signing out first gives each test the same signed-out state before logging in.
		Play.click(game, "btSignOut");
		Play.click(game, "btLogin");
		return game;
	}

	[Fact]
	public void savedGameLoadsBackMerged()
	{
		Game game = signedIn();
		Play.click(game, "btAddLevel");
		Play.click(game, "btAddGold");
		Play.click(game, "btSavedGame");
		Assert.Contains("save: ok", text(game, "txtDebug"));
		TimeSpan played = playedTime();
		Assert.True(played > TimeSpan.Zero);
		Play.click(game, "btSavedGame");
		// the test expects each save to add to the played time the service keeps, so the second
		// read must exceed the first.
		Assert.True(playedTime() > played);
		game.start("TestGPGs");
		game.wait(0.1f);
		// restarting the scene shows its starting values again, and only the load button brings
		// back the saved ones.
		Assert.Contains("data: level=1;gold=1", text(game, "txtDebug"));
		Play.click(game, "btLoadSavedGame");
		Assert.Contains("data: level=2;gold=501", text(game, "txtDebug"));
	}

	[Fact]
	public void mergeKeepsTheLargerValues()
	{
		SampleUserData mine = new SampleUserData();
		mine.FromString("level=5;gold=1");
		SampleUserData theirs = new SampleUserData();
		theirs.FromString("level=2;gold=9");
		// each field keeps the larger value: level is the larger of 5 and 2, so 5, and gold the
		// larger of 1 and 9, so 9.
		mine.MergeWith(theirs);
		Assert.Equal("level=5;gold=9", mine.ToSaveString());
		// an empty string is expected to change nothing.
		mine.FromString("");
		Assert.Equal("level=5;gold=9", mine.ToSaveString());
	}

	[Fact]
	public void afterSignOutTheTextReadsLogInUntilClicked()
	{
		Game game = signedIn();
		Assert.Equal("Log In: OK", text(game, "txtLogin"));
		Play.click(game, "btSignOut");
		game.wait(0.5f);
		Assert.Equal("Log In", text(game, "txtLogin"));
		Play.click(game, "btLogin");
		Assert.Equal("Log In: OK", text(game, "txtLogin"));
	}

	[Fact]
	public void achievementsAndLeaderboardReachTheService()
	{
		Game game = signedIn();
		Play.click(game, "btUnlockAchi");
		Play.click(game, "btPostLeaderBoard");
		Play.click(game, "btAchievementsUI");
		Assert.Contains("unlock YOUR_ACHIEVEMENT_ID_UNLOCK: ok", text(game, "txtDebug"));
		Assert.Contains("score YOUR_LEADERBOARD_ID: ok", text(game, "txtDebug"));
		Assert.Contains("achievements UI: shown", text(game, "txtDebug"));
	}
}
