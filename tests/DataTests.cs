/*
 * checks FBClassData lookups on the data loaded by Play.fresh: how an FBValue's type takes part in
 * matching, lookups on several fields at once, adding and removing objects, and saving user
 * classes and reading them back.
 */
using System.Linq;
using Xunit;

public class DataTests
{
	[Fact]
	public void valuesMatchByTypeAndValue()
	{
		Play.fresh(-1);
		FBClassData itemPos = Play.data("ItemPos");
		int gun = Play.item("weapon_part_04").id;
		// this reference carries the Item class id as its type; the same number without a type
		// finds nothing, so the test expects matching to compare type as well as value.
		Assert.Single(itemPos.getObjects("item", new FBValue((FBDataType)Play.data("Item").classDef.id, gun)));
		Assert.Empty(itemPos.getObjects("item", new FBValue(gun)));
		Assert.Null(Play.data("UserTruck").getObject("truckId", new FBValue("1")));
		Assert.NotNull(Play.data("UserTruck").getObject("truckId", new FBValue("1", true)));
	}

	[Fact]
	public void getObjectsMatchesEveryField()
	{
		Play.fresh(-1);
		FBClassData markers = Play.data("BodyMarker");
		int body = markers.getObject("name", new FBValue("marker_body")).id;
		string[] keys = { "truckId", "marker" };
		// both keys must match: truck 1 with the body marker yields one row, while truck 2 with
		// the same marker yields none.
		var found = Play.data("UserTruck").getObjects(keys, new[] { new FBValue(1), new FBValue((FBDataType)markers.classDef.id, body) });
		Assert.Equal("body_car_01", Play.data("Item").getObject(found.Single().getFieldValue("item").intValue).getFieldValue("itemId").stringValue);
		Assert.Empty(Play.data("UserTruck").getObjects(keys, new[] { new FBValue(2), new FBValue((FBDataType)markers.classDef.id, body) }));
	}

	[Fact]
	public void addObjectTakesANewIdAndRemoveObjectDropsIt()
	{
		Play.fresh(-1);
		FBClassData trucks = Play.data("UserTruck");
		int max = trucks.objects.Keys.Max();
		FBClassObject added = trucks.addObject();
		Assert.True(added.id > max);
		Assert.Equal(0, added.getFieldValue("truckId").intValue);
		Assert.Same(added, trucks.getObject(added.id));
		trucks.removeObject(added.id);
		Assert.Null(trucks.getObject(added.id));
	}

	[Fact]
	public void savedUserClassesLoadAgain()
	{
		Play.fresh(-1);
		FBClassObject star = Play.data("UserStar").addObject();
		star.setFieldValue("map", new FBValue(3));
		star.setFieldValue("star", new FBValue(5));
		FBGameData.instance.saveGameDatabase(true);
		Play.reload();
		Assert.Equal(5, Play.data("UserStar").getObject("map", new FBValue(3)).getFieldValue("star").intValue);
		// reload clears only FBGameData.instance, so the unlockedLevel set by fresh is expected to
		// stay at -1.
		Assert.Equal(-1, FFGame.instance.unlockedLevel);
	}
}
