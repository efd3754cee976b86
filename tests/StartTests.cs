/*
 * follows the boot scenes: LoadScene shows the logo and moves to Logo, the start button leads to
 * Home or, for unlockedLevel -1, to the demo battle, and the text hint comes from the TXT_HINT
 * texts.
 */
using System.Linq;
using UnityEngine.UI;
using Xunit;

public class StartTests
{
	[Fact]
	public void bootShowsLogoThenLoadsLogo()
	{
		Game game = Play.start("LoadScene");
		Assert.True(game.find("logoOblerex").activeSelf);
		// the wait covers the logo time, two fades and a small margin.
		game.wait(Config.instance.logoDuration + 2 * Config.instance.fadeDuration + 0.2f);
		Assert.Equal("Logo", game.scene);
	}

	[Theory]
	[InlineData(1, "Home")]
	[InlineData(-1, "Battle")]
	public void startButtonOpensTheDoorThenGoesOn(int unlockedLevel, string next)
	{
		Game game = Play.start("Logo", unlockedLevel);
		Play.click(game, "startBtn");
		Assert.False(game.find("startBtn").activeSelf);
		Assert.Contains("sound Intro_Door_Open on door", Play.output.ToString());
		game.wait(8);
		Assert.Equal(next, game.scene);
		if (unlockedLevel == -1) Assert.Equal(Config.instance.demoBattleID, FFGame.instance.currentLevel);
	}

	[Fact]
	public void textHintShowsAHintFromTheTexts()
	{
		Game game = Play.fresh(1);
		Config.instance.currentHintType = LoadScene.HintType.TEXT;
		game.start("LoadScene");
		game.wait(0.1f);
		string hint = game.find("DisplayText").GetComponent<Text>().text;
		Assert.Contains(hint, FBTextManager.instance.getCurrentTextDictionary().Where(p => p.Key.StartsWith("TXT_HINT")).Select(p => p.Value));
		game.wait(4);
		Assert.Equal("Home", game.scene);

		// texts without hints: the load still goes on
		var texts = FBTextManager.instance.getCurrentTextDictionary();
		var hints = texts.Where(p => p.Key.StartsWith("TXT_HINT")).ToList();
		hints.ForEach(p => texts.Remove(p.Key));
		// fresh does not reset FBTextManager, so the texts removed here would stay removed for
		// later tests unless the finally block puts them back; allHints is cleared both times so
		// each change is seen.
		LoadScene.allHints = null;
		try
		{
			game.start("LoadScene");
			game.wait(4);
			Assert.Equal("Home", game.scene);
		}
		finally
		{
			hints.ForEach(p => texts[p.Key] = p.Value);
			LoadScene.allHints = null;
		}
	}
}
