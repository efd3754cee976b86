/*
 * Plays whole battles through the game's scenes. battle() builds a fresh game with a given
 * unlocked level, fits one item, sets the level and starts the Battle scene. Tests then make parts
 * meet and separate with touch and part and pass time with wait. They read hp and state from
 * BattleScene.instance, log lines from Play.output, and stars and the unlocked level after
 * Play.reload.
 */
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class BattleTests
{
	/// <summary>
	/// Paths of the two truck bodies; the (Clone) suffix is the name Instantiate gives a copy.
	/// </summary>
	const string enemyBody = "truck_enemy/body_car_01(Clone)";
	const string playerBody = "truck_player/body_car_01(Clone)";

	// level's battle with truck 1 carrying that item
	static Game battle(int level, int unlockedLevel, string itemId, string marker)
	{
		Game game = Play.fresh(unlockedLevel);
		Play.equip(itemId, marker);
		FFGame.instance.currentLevel = level;
		game.start("Battle");
		game.wait(0.1f);
		return game;
	}

	// the player's hammer hits the enemy body until it breaks
	static void hammer(Game game)
	{
		// At most ten hits, ending early once the state leaves FIGHT. Each touch is followed by
		// part, so the next touch is a new contact.
		for (int i = 0; i < 10 && BattleScene.instance.state == BattleScene.State.FIGHT; ++i)
		{
			game.touch("weapon_part_02(Clone)", enemyBody);
			game.part("weapon_part_02(Clone)", enemyBody);
		}
	}

	static int stars(int level)
	{
		FBClassObject o = Play.data("UserStar").getObject("map", new FBValue(level));
		return o == null ? 0 : o.getFieldValue("star").intValue;
	}

	[Fact]
	public void wonBattleSavesStarsAndUnlocksTheNextLevel()
	{
		Game game = battle(1, 1, "weapon_part_02", "marker_left");
		Assert.Equal(60, BattleScene.instance.enemyTruck.data.maxHp);
		hammer(game);
		Assert.Equal(BattleScene.State.RESULT, BattleScene.instance.state);
		Assert.Contains("hp truck_enemy: 48/60", Play.output.ToString());
		Play.reload();
		Assert.Equal(7, stars(1));
		Assert.Equal(2, FFGame.instance.unlockedLevel);
		game.wait(BattleScene.instance.resultDuration + 5);
		Assert.Equal("Home", game.scene);
		Assert.Equal("battle_map_button_active", game.find("1/battle_map_button").GetComponent<Animator>().currentState);
		// The saved 7 for level 1 shows on the home map as the ui_small_star_3 state.
		Assert.Equal("ui_small_star_3", game.find("ui_small_star_0").GetComponent<Animator>().currentState);
	}

	[Fact]
	public void lostBattleWritesNoStars()
	{
		Game game = battle(1, 1, "weapon_part_02", "marker_left");
		BattleScene.instance.playerTruck.data.hp = 3;
		// With hp lowered to 3, one touch of the enemy's weapon is enough to lose.
		game.touch(enemyBody + "/weapon_part_01(Clone)", playerBody);
		Assert.Equal(BattleScene.State.RESULT, BattleScene.instance.state);
		Play.reload();
		Assert.Equal(0, stars(1));
		Assert.Equal(1, FFGame.instance.unlockedLevel);
	}

	[Fact]
	public void starsCountHalfHpAndTheMinute()
	{
		Game game = battle(1, 1, "weapon_part_02", "marker_left");
		BattleScene.instance.playerTruck.data.hp = 50;
		hammer(game);
		// A full-hp win saves 7. Ending with 50 hp saves 5, and winning after 61 seconds saves 3.
		Assert.Equal(5, stars(1));

		game = battle(1, 1, "weapon_part_02", "marker_left");
		game.wait(61);
		hammer(game);
		Assert.Equal(3, stars(1));
	}

	[Fact]
	public void bulbHitsOnceUntilItCoolsDown()
	{
		Game game = battle(1, 1, "weapon_part_01", "marker_front");
		for (int i = 0; i < 2; ++i)
		{
			game.touch("weapon_part_01(Clone)", enemyBody);
			game.part("weapon_part_01(Clone)", enemyBody);
		}
		// Two touches before the cooldown take 10 hp only once, from 60 to 50. After 5 seconds a
		// new touch takes it to 40.
		Assert.Equal(50, BattleScene.instance.enemyTruck.data.hp);
		game.wait(5);
		game.touch("weapon_part_01(Clone)", enemyBody);
		Assert.Equal(40, BattleScene.instance.enemyTruck.data.hp);
	}

	[Fact]
	public void spinnerHurtsAsLongAsItTouches()
	{
		Game game = battle(1, 1, "weapon_part_05", "marker_front");
		game.touch("weapon_part_05(Clone)", enemyBody);
		game.wait(1);
		// About a second of contact takes 14 to 16 of the 60 hp. After part the range still holds,
		// so the damage stopped.
		Assert.InRange(BattleScene.instance.enemyTruck.data.hp, 44, 46);
		game.part("weapon_part_05(Clone)", enemyBody);
		game.wait(1);
		Assert.InRange(BattleScene.instance.enemyTruck.data.hp, 44, 46);
	}

	[Fact]
	public void gunBulletsComeFromThePoolAndGoBack()
	{
		Game game = battle(1, 1, "weapon_part_04", "marker_top");
		game.wait(2);
		GameObject bullet = game.find("arena/weapon_part_04_bullet");
		Assert.True(bullet.activeSelf);
		game.touch("arena/weapon_part_04_bullet", enemyBody);
		Assert.False(bullet.activeSelf);
		Assert.Equal("pool", bullet.transform.parent.name);
		// One bullet takes 8 hp, from 60 to 52, and goes back to the pool inactive. After 2
		// seconds the same object is out under arena again.
		Assert.Equal(52, BattleScene.instance.enemyTruck.data.hp);
		game.wait(2);
		Assert.Same(bullet, game.find("arena/weapon_part_04_bullet"));
		Assert.True(bullet.activeSelf);
	}

	[Fact]
	public void gadgetWaitsForItsCooldown()
	{
		Game game = battle(1, 1, "gadget_part_01", "marker_back");
		game.wait(1);
		game.click();
		game.wait(1);
		game.click();
		// A second click a second later is ignored; one 4.5 seconds after that fires again.
		Assert.Single(Regex.Matches(Play.output.ToString(), "Gadget_Booster_Active"));
		game.wait(4.5f);
		game.click();
		Assert.Equal(2, Regex.Matches(Play.output.ToString(), "Gadget_Booster_Active").Count);
	}

	[Fact]
	public void demoBattleUnlocksLevelOne()
	{
		Game game = battle(Config.instance.demoBattleID, -1, "weapon_part_02", "marker_left");
		hammer(game);
		Play.reload();
		Assert.Equal(1, FFGame.instance.unlockedLevel);
		Assert.Equal(0, stars(0));
	}

	[Fact]
	public void cameraShakesForItsTimerThenStops()
	{
		Game game = battle(1, 1, "weapon_part_02", "marker_left");
		Transform cam = game.find("battle_camera").transform;
		// The camera sits off the origin at the start. From 1 second in, its position no longer
		// changes over the next half second.
		Assert.NotEqual(Vector3.zero, cam.position);
		game.wait(1);
		Vector3 after = cam.position;
		game.wait(0.5f);
		Assert.Equal(after, cam.position);
	}
}
