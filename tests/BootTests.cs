using System.IO;
using UnityEngine;
using Xunit;

public class BootTests
{
	[Fact]
	public void bootShowsLogoThenLoadsLogo()
	{
		Game game = new Game(new StringWriter());
		Config.instance = null;
		game.start("LoadScene");
		game.wait(1);
		Assert.True(game.find("logoOblerex").activeSelf);
		game.wait(Config.instance.logoDuration + 2 * Config.instance.fadeDuration + 0.2f);
		Assert.Equal("Logo", game.scene);
	}
}
