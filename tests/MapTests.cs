/*
 * plays the level map on the Home scene, with the unlocked level set through Play.start or
 * Play.fresh, and checks it through Animator states, active panels and the battle that follows.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MapTests
{
	static string state(Game game, string name)
	{
		return game.find(name).GetComponent<Animator>().currentState;
	}

	[Fact]
	public void chosenLevelStartsItsBattle()
	{
		Game game = Play.start("Home", 2);
		// button names carry a zero-based index, so 1/battle_map_button is level 2, the one
		// unlocked here, which the map name and currentLevel confirm.
		Play.click(game, "1/battle_map_button");
		Assert.Equal(FBTextManager.instance.getText("TXT_MAPNAME_01_2"), game.find("mapName").GetComponent<Text>().text);
		Assert.True(game.find("ui_start").activeSelf);
		Assert.False(game.find("truck").activeSelf);
		Play.click(game, "ui_button_fight");
		game.wait(6);
		Assert.Equal("Battle", game.scene);
		Assert.Equal(2, FFGame.instance.currentLevel);
		Assert.Equal(75, BattleScene.instance.enemyTruck.data.maxHp);
	}

	[Fact]
	public void lockedLevelOpensNothing()
	{
		Game game = Play.start("Home", 1);
		Assert.Equal("battle_map_button_active", state(game, "0/battle_map_button"));
		// with unlockedLevel 1 only index 0 is active; clicking the disabled button plays its own
		// click state and opens no start panel.
		Assert.Equal("battle_map_button_disable", state(game, "1/battle_map_button"));
		Play.click(game, "1/battle_map_button");
		Assert.False(game.find("ui_start").activeSelf);
		Assert.Equal("battle_map_button_disable_select_click", state(game, "1/battle_map_button"));
		Play.click(game, "0/battle_map_button");
		Assert.True(game.find("ui_start").activeSelf);
		Play.click(game, "ui_button_exit");
		Assert.True(game.find("truck").activeSelf);
		Assert.Equal("ui_start_close", state(game, "ui_start"));
	}

	[Fact]
	public void pageFollowsTheUnlockedLevelAndSwipesStopAtTheEnds()
	{
		Game game = Play.start("Home", 5);
		Assert.True(game.find("battle_map_page2").activeSelf);
		Assert.False(game.find("battle_map_page1").activeSelf);
		game.point("battle_map_page2");
		// the map starts on page2 for level 5, and one right swipe reaches page3; of the three
		// left swipes, two reach page1 and the third stops there.
		game.swipe("right");
		Assert.True(game.find("battle_map_page3").activeSelf);
		game.swipe("left");
		game.swipe("left");
		game.swipe("left");
		Assert.True(game.find("battle_map_page1").activeSelf);
		Assert.False(game.find("battle_map_page2").activeSelf);
	}

	[Fact]
	public void starsShowTheResultOfEachLevel()
	{
		Game game = Play.fresh(5);
		int[] results = { 1, 3, 5, 7 };
		for (int i = 0; i < results.Length; ++i)
		{
			FBClassObject star = Play.data("UserStar").addObject();
			star.setFieldValue("map", new FBValue(i + 1));
			star.setFieldValue("star", new FBValue(results[i]));
		}
		// the stars are written before the scene starts so Home can read them when it opens; fresh
		// alone starts no scene.
		game.start("Home");
		game.wait(0.1f);
		Assert.Equal("ui_small_star_1", state(game, "ui_small_star_0"));
		Assert.Equal("ui_small_star_2", state(game, "ui_small_star_1"));
		Assert.Equal("ui_small_star_2", state(game, "ui_small_star_2"));
		Assert.Equal("ui_small_star_3", state(game, "ui_small_star_3"));
		// map 5 has no UserStar row, so its star shows state 0.
		Assert.Equal("ui_small_star_0", state(game, "ui_small_star_4"));
	}
}
