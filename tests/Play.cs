/*
 * sets up each test with an empty save folder and new game singletons, and wraps the common data
 * and input steps. Its state lives in static fields shared by every test, which is why parallel
 * test runs are turned off.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// a fresh player in a fresh save folder, and the host that plays the device
public static class Play
{
	public static StringWriter output;

	public static Game fresh(int unlockedLevel)
	{
		// a new GUID folder under the temp path on each call keeps each test's save files apart.
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "ff2-tests", Guid.NewGuid().ToString());
		FBGameData.instance = null;
		Config.instance = null;
		FFGame.instance = null;
		// unlockedLevel is set only after the singletons are cleared, so it lands on the new game
		// state.
		FFGame.instance.unlockedLevel = unlockedLevel;
		output = new StringWriter();
		return new Game(output);
	}

	public static Game start(string scene, int unlockedLevel = 1)
	{
		Game game = fresh(unlockedLevel);
		game.start(scene);
		game.wait(0.1f);
		return game;
	}

	public static FBClassData data(string name)
	{
		return FBGameData.instance.getClassData(name);
	}

	public static FBClassObject item(string itemId)
	{
		return data("Item").getObject("itemId", new FBValue(itemId));
	}

	// puts an item on truck 1
	public static void equip(string itemId, string marker)
	{
		FBClassObject o = data("UserTruck").addObject();
		o.setFieldValue("truckId", new FBValue(1));
		o.setFieldValue("item", new FBValue((FBDataType)data("Item").classDef.id, item(itemId).id));
		o.setFieldValue("marker", new FBValue((FBDataType)data("BodyMarker").classDef.id, data("BodyMarker").getObject("name", new FBValue(marker)).id));
	}

	// the itemIds on truck 1
	public static string[] truck1()
	{
		return data("UserTruck").getObjects("truckId", new FBValue(1))
			.Select(o => data("Item").getObject(o.getFieldValue("item").intValue).getFieldValue("itemId").stringValue).OrderBy(s => s).ToArray();
	}

	// the saved file, loaded afresh
	public static void reload()
	{
		// persistentDataPath is left as it is, so the reload reads the same test folder.
		FBGameData.instance = null;
	}

	public static void click(Game game, string name)
	{
		game.point(name);
		game.click();
	}
}
