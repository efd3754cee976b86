/*
 * drives the Home scene through the Game host by opening the drawer, dragging items onto truck
 * markers and clicking filters. It then checks truck 1's saved rows with Play.truck1 and the
 * drawer's list with shownItems. A fresh player's truck 1 holds body_car_01 and wheels_01, as the
 * expected arrays show.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class GarageTests
{
	static Game openDrawer()
	{
		Game game = Play.start("Home");
		Play.click(game, "drawerBtn");
		game.wait(2);
		return game;
	}

	static string[] shownItems(Game game)
	{
		// only FBUIEx parts whose fieldName is model are counted, one per listed item, and each is
		// read back to its itemId.
		return game.find("item_list").GetComponentsInChildren<FBUIEx>().Where(u => u.fieldName == "model")
			.Select(u => u.data.getFieldValue("itemId").stringValue).ToArray();
	}

	[Fact]
	public void droppedItemStaysOnTruckAndIsSaved()
	{
		Game game = openDrawer();
		game.drag("weapon_part_04", "marker_top");
		Assert.Equal(new[] { "body_car_01", "weapon_part_04", "wheels_01" }, Play.truck1());
		Assert.Contains(HomeScene.instance.truck.items, i => i.type == TruckItem.Type.WEAPON_CAN);
		// an item placed on the truck is no longer offered in the drawer.
		Assert.DoesNotContain("weapon_part_04", shownItems(game));
		Play.reload();
		Assert.Equal(new[] { "body_car_01", "weapon_part_04", "wheels_01" }, Play.truck1());
	}

	[Fact]
	public void releaseOutsideAMarkerPutsTheTruckBack()
	{
		Game game = openDrawer();
		game.drag("weapon_part_04", "marker_front");
		game.drag("weapon_part_01", "none");
		// the expected list holds neither weapon, even though weapon_part_04 was dropped on
		// marker_front first, while the truck model still keeps 5 items.
		Assert.Equal(new[] { "body_car_01", "wheels_01" }, Play.truck1());
		Assert.Equal(5, HomeScene.instance.truck.items.Count);
	}

	[Fact]
	public void gadgetReplacesTheOtherGadget()
	{
		Game game = openDrawer();
		Play.click(game, "UI_customize_icon_tool_box");
		game.drag("gadget_part_01", "marker_back");
		game.drag("gadget_part_03", "marker_back");
		Assert.Equal(new[] { "body_car_01", "gadget_part_03", "wheels_01" }, Play.truck1());
	}

	[Fact]
	public void resetKeepsOnlyTheBodyWithTheDrawerOpen()
	{
		Game game = Play.start("Home");
		Play.equip("weapon_part_01", "marker_front");
		Play.click(game, "ui_button_reset");
		// with the drawer closed, reset is expected to leave all 3 items (the 2 defaults plus the
		// one from equip); only once the drawer is open does it strip the truck down to the body.
		Assert.Equal(3, Play.truck1().Length);
		Play.click(game, "drawerBtn");
		game.wait(2);
		Play.click(game, "ui_button_reset");
		Assert.Equal(new[] { "body_car_01" }, Play.truck1());
		Play.reload();
		Assert.Equal(new[] { "body_car_01" }, Play.truck1());
	}

	[Fact]
	public void filtersKeepToTheirCategoryWithoutBullets()
	{
		Game game = openDrawer();
		Assert.Equal(6, shownItems(game).Length);
		Assert.All(shownItems(game), id => Assert.StartsWith("weapon_part_0", id));
		Assert.DoesNotContain(shownItems(game), id => id.Contains("bullet"));
		Play.click(game, "UI_customize_icon_body");
		// body_car_01 is left out because it is on the truck, in the same way a dropped weapon
		// leaves the list.
		Assert.Equal(new[] { "body_car_02", "body_car_03" }, shownItems(game));
		Play.click(game, "UI_customize_icon_wheels");
		Assert.Equal(new[] { "wheels_02" }, shownItems(game));
	}

	[Fact]
	public void pointingAtAnItemShowsItsFigures()
	{
		Game game = openDrawer();
		game.point("weapon_part_02");
		GameObject info = game.find("ui_item_info");
		Assert.True(info.activeSelf);
		Assert.Equal("Paint Hammer", game.find("item_name").GetComponent<UnityEngine.UI.Text>().text);
		Assert.Equal("12", game.find("info2a").GetComponent<UnityEngine.UI.Text>().text);
		game.point("none");
		Assert.False(info.activeSelf);
	}

	[Fact]
	public void bgmSwitchStopsAndPlaysTheRadio()
	{
		Game game = Play.start("Home");
		Play.click(game, "speaker_play1");
		Assert.False(Config.instance.isPlayingBgm);
		Assert.Contains("sound stop Radio on speaker", Play.output.ToString());
		// the pointer still rests on speaker_play1, so this second click flips the same switch
		// back on.
		game.click();
		Assert.True(Config.instance.isPlayingBgm);
	}
}
