// The engine's part: the objects, names, components and inspector fields of each scene and of the pool's prefabs,
// and the EventTrigger wiring of the buttons, as the scene files would hold them. The prefabs are blank placeholders.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Builds each scene's object tree in code. register names the layers and gives Engine a build
/// method for each scene name; each build method creates GameObjects, adds components, fills their
/// public fields and wires button events. Helpers such as obj, at, anim, text, on and button keep
/// the trees short. button gives an object a BoxCollider and a PointerClick entry, so Game.click
/// reaches it through the EventTrigger. Home and Battle first build the pool: one inactive prefab
/// per item model in the Item class, plus the effects and the item info panel.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// A name's position in the array is its layer number, so "UI" becomes layer 5 and "Wall" layer
	/// 8; null entries write null into their slots.
	/// </summary>
	static readonly string[] layers = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null,
		"Wall", "BODY0", "BODY1", "WHEEL0", "WHEEL1", "WEAPON0", "WEAPON1", "GADGET0", "GADGET1", "BULLET0", "BULLET1" };

	public static void register()
	{
		// Only the first 19 slots are written, and this loop does not touch any others.
		for (int i = 0; i < layers.Length; ++i) LayerMask.layers[i] = layers[i];
		// The builders are passed, not called; each runs only when its scene name is loaded.
		Engine.RegisterScene("LoadScene", buildLoadScene);
		Engine.RegisterScene("Logo", buildLogo);
		Engine.RegisterScene("Home", buildHome);
		Engine.RegisterScene("Battle", buildBattle);
		Engine.RegisterScene("TestGPGs", buildTestGPGs);
	}

	/// <summary>
	/// SetParent with false keeps the local transform values, and a null parent leaves the object
	/// at the top level; active false creates it hidden.
	/// </summary>
	static GameObject obj(string name, Transform parent = null, bool active = true)
	{
		GameObject go = new GameObject(name);
		if (parent) go.transform.SetParent(parent, false);
		go.SetActive(active);
		return go;
	}

	/// <summary>
	/// The position is local, relative to the parent.
	/// </summary>
	static GameObject at(string name, Transform parent, float x, float y, float z)
	{
		GameObject go = obj(name, parent);
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	/// <summary>
	/// A given state is played at once, so look can report it on its first pass.
	/// </summary>
	static Animator anim(GameObject go, string state)
	{
		Animator a = go.AddComponent<Animator>();
		if (state != null) a.Play(state);
		return a;
	}

	static Text text(string name, Transform parent)
	{
		return obj(name, parent).AddComponent<Text>();
	}

	static void on(GameObject go, EventTriggerType type, UnityAction call)
	{
		// An existing EventTrigger is reused, so several events on one object share it; the event
		// data is dropped and call runs without arguments.
		EventTrigger trigger = go.GetComponent<EventTrigger>() ?? go.AddComponent<EventTrigger>();
		EventTrigger.Entry entry = new EventTrigger.Entry();
		entry.eventID = type;
		entry.callback.AddListener(data => call());
		trigger.triggers.Add(entry);
	}

	static GameObject button(string name, Transform parent, string state, UnityAction click)
	{
		GameObject go = obj(name, parent);
		if (state != null) anim(go, state);
		go.AddComponent<BoxCollider>();
		on(go, EventTriggerType.PointerClick, click);
		return go;
	}

	static void buildLoadScene()
	{
		// The four hint objects start inactive under objectsToShow, the transform handed to
		// LoadScene.
		LoadScene load = obj("LoadScene").AddComponent<LoadScene>();
		load.objectsToShow = obj("objectsToShow").transform;
		GameObject hint = obj("hintText", load.objectsToShow, false);
		text("DisplayText", hint.transform);
		obj("hintImgBattle", load.objectsToShow, false);
		obj("hintImgStartGame", load.objectsToShow, false);
		obj("logoOblerex", load.objectsToShow, false);
	}

	static void buildLogo()
	{
		LogoScene logo = obj("LogoScene").AddComponent<LogoScene>();
		logo.door = obj("door").transform;
		logo.gameLogo = obj("gameLogo");
		// startBtn also gets PointerEnter and PointerExit entries, all on one EventTrigger.
		logo.startBtn = button("startBtn", null, "ui_button_play_idle", logo.onPointerClick);
		on(logo.startBtn, EventTriggerType.PointerEnter, logo.onPointerEnter);
		on(logo.startBtn, EventTriggerType.PointerExit, logo.onPointerExit);
	}

	static void buildHome()
	{
		// The pool exists before HomeScene is added.
		buildPool();
		HomeScene home = obj("HomeScene").AddComponent<HomeScene>();
		home.drawerBtn = button("drawerBtn", null, null, home.global_openDrawer).transform;
		home.colliderName = obj("colliderName").AddComponent<TextMesh>();
		home.mapName = text("mapName", null);
		home.mapStage = text("mapStage", null);

		home.truck = obj("truck", obj("garage").transform).AddComponent<Truck>();

		home.uiCustomizeMisc = obj("ui_customize_misc");
		Transform misc = home.uiCustomizeMisc.transform;
		button("ui_button_back", misc, "ui_button_idle", home.global_closeDrawer);
		button("ui_button_reset", misc, "ui_button_idle", home.onRemoveItems);
		// Each filter button gets its own name in the lambda, for example
		// "UI_customize_icon_wheels" for the wheels button.
		foreach (string filter in new[] { "body", "wheels", "weapon", "tool_box" })
		{
			string name = "UI_customize_icon_" + filter;
			button(name, misc, "anim_" + name + "_idle", () => home.onFilterItemTouched(name));
		}
		home.itemList = obj("item_list", misc).AddComponent<FBScrollView3D>();
		// A single item row: a model child with a collider and an FBUIEx bound to "model", and a
		// name child with an FBUIEx and a Text. Game.find locates items through the model binding.
		GameObject item = obj("item", home.itemList.transform);
		GameObject model = obj("model", item.transform);
		model.AddComponent<BoxCollider>();
		model.AddComponent<FBUIEx>().fieldName = "model";
		GameObject itemName = obj("name", item.transform);
		itemName.AddComponent<FBUIEx>().fieldName = "name";
		itemName.AddComponent<Text>();

		home.drawerAnimator = anim(obj("drawer"), null);
		home.speaker = obj("speaker");
		for (int i = 1; i <= 2; ++i)
		{
			// The cast gives the conditional expression a delegate type, which two method groups
			// lack. Speaker 1 calls the BGM handler and speaker 2 the SFX one.
			GameObject speaker = button("speaker_play" + i, home.speaker.transform, null, i == 1 ? (UnityAction)home.onClickBgmSpeaker : home.onClickSfxSpeaker);
			// Each speaker's animator lists its own on and off clips, for example
			// speaker_anim_button2_on.
			anim(speaker, null).clips.AddRange(new[] { "speaker_anim_button" + i + "_on", "speaker_anim_button" + i + "_off" });
		}

		home.battleMap = obj("battle_map");
		Transform map = home.battleMap.transform;
		obj("camera", map);
		button("battle_map_button", map, "battle_map_button_disable", home.onChooseLevel);
		anim(obj("ui_small_star", map), "ui_small_star_0");
		home.listMap = new List<GameObject>();
		// Four pages, only the first active; each holds three points named by a running index and
		// spaced 3 apart, so the second page gets 3, 4 and 5 at x -3, 0 and 3.
		for (int page = 0; page < 4; ++page)
		{
			GameObject p = obj("battle_map_page" + (page + 1), map, page == 0);
			anim(p, null);
			obj("battle_map01", p.transform);
			for (int n = 0; n < 3; ++n) at((page * 3 + n).ToString(), p.transform, n * 3 - 3, 0, 0);
			home.listMap.Add(p);
		}

		// The start panel begins inactive, with an animator that has no state.
		home.ui_Start = obj("ui_start", null, false);
		anim(home.ui_Start, null);
		Transform start = home.ui_Start.transform;
		for (int i = 1; i <= 3; ++i)
		{
			text("text" + i, start);
			obj("star" + i, start, false);
		}
		// Both buttons use one handler, told apart by the word passed in.
		button("ui_button_fight", start, "ui_button_idle", () => home.clickUiStartBtn("fight"));
		button("ui_button_exit", start, "ui_button_idle", () => home.clickUiStartBtn("nope"));

		home.uiCarInfo = obj("ui_car_info");
		foreach (string info in new[] { "sword_info", "heart_info", "both_info" }) text(info, home.uiCarInfo.transform);
	}

	static void buildBattle()
	{
		buildPool();
		obj("battle_camera").AddComponent<Shakecam>();
		BattleScene battle = obj("BattleScene").AddComponent<BattleScene>();
		Transform arena = obj("arena").transform;
		// The trucks stand at x -5 and 5 in the arena; BattleScene.Start gives them their data and
		// links them.
		battle.playerTruck = buildTruck("truck_player", arena, -5);
		battle.enemyTruck = buildTruck("truck_enemy", arena, 5);
	}

	/// <summary>
	/// Builds the truck at x and a separate top-level UI object named after it, which holds the
	/// name text, bars, fill images and controller animator that the Truck fields point to.
	/// </summary>
	static Truck buildTruck(string name, Transform arena, float x)
	{
		Truck truck = at(name, arena, x, 0, 0).AddComponent<Truck>();
		Transform ui = obj(name + "_ui").transform;
		truck.truckName = text("name", ui);
		truck.hpBar = obj("hp_bar", ui);
		truck.hpBar.AddComponent<RectTransform>();
		obj("effect_hp_reduce", truck.hpBar.transform).AddComponent<ParticleSystem>();
		truck.hpImg = obj("hp_fill", ui).AddComponent<Image>();
		truck.atkBar = obj("atk_bar", ui);
		truck.angryBarFill = obj("angry_fill", ui).AddComponent<Image>();
		truck.controllerAnimator = anim(obj("controller", ui), null);
		return truck;
	}

	static void buildTestGPGs()
	{
		TestGPGs test = obj("TestGPGs").AddComponent<TestGPGs>();
		test.txtLogin = text("txtLogin", null);
		test.txtDebug = text("txtDebug", null);
		// Each button's click calls the TestGPGs method with the matching name.
		button("btLogin", null, null, test.btLoginOnClick);
		button("btAchievementsUI", null, null, test.btAchievementsUIOnClick);
		button("btShowLeaderBoard", null, null, test.btShowLeaderBoardOnClick);
		button("btUnlockAchi", null, null, test.btUnlockAchiOnClick);
		button("btIncAchi", null, null, test.btIncAchiOnClick);
		button("btPostLeaderBoard", null, null, test.btPostLeaderBoardOnClick);
		button("btSignOut", null, null, test.btSignOutOnClick);
		button("btLoadSavedGame", null, null, test.btLoadSavedGameOnClick);
		button("btAddLevel", null, null, test.btAddLevelOnClick);
		button("btAddGold", null, null, test.btAddGoldOnClick);
		button("btSavedGame", null, null, test.btSavedGameOnClick);
	}

	// the pool and its prefabs: one per item model, the effects and the item info panel
	static void buildPool()
	{
		FBPoolManager pool = obj("pool").AddComponent<FBPoolManager>();
		Transform t = pool.transform;
		// Each Item object whose model is not "none" adds a prefab named after that model, so two
		// items sharing a model add two prefabs of that name.
		foreach (FBClassObject item in FBGameData.instance.getClassData("Item").objects.Values)
		{
			string model = item.getFieldValue("model").stringValue;
			if (model != "none") pool.prefabs.Add(itemPrefab(model, t));
		}
		foreach (string effect in new[] { "effect_explosive_core", "effect_electric_explosion", "effect_collision",
			"effect_small_explosion_prefab", "effect_crayon_explosion", "effect_spinner", "effect_hammer" })
		{
			// Effects are inactive objects with a ParticleSystem.
			GameObject e = obj(effect, t, false);
			e.AddComponent<ParticleSystem>();
			pool.prefabs.Add(e);
		}
		GameObject tools = obj("effect_object_tools", t, false);
		anim(tools, "anim_object_tools");
		pool.prefabs.Add(tools);

		// The item info panel prefab: texts for the name and the category, two marker groups with
		// their texts, and three icons under one inactive root.
		GameObject info = obj("ui_item_info", t, false);
		anim(info, null);
		text("item_name", info.transform);
		text("item_category", info.transform);
		GameObject marker1 = obj("marker1", info.transform);
		obj("marker1a", marker1.transform);
		text("info", marker1.transform);
		GameObject marker2 = obj("marker2", info.transform);
		obj("marker2a", marker2.transform);
		obj("marker2b", marker2.transform);
		text("info2a", marker2.transform);
		text("info2b", marker2.transform);
		foreach (string icon in new[] { "ui_icon_heart", "ui_icon_sword", "ui_icon_bolt" }) obj(icon, info.transform);
		pool.prefabs.Add(info);
	}

	static GameObject itemPrefab(string model, Transform parent)
	{
		GameObject go = obj(model, parent, false);
		Transform t = go.transform;
		// The model name decides the parts: "body..." gets a 2x1x3 box, a Rigidbody and surface
		// markers, "wheel..." gets a WheelCollider and a mesh child, and every other name gets an
		// animator and a box collider.
		if (model.StartsWith("body"))
		{
			go.AddComponent<BoxCollider>().size = new Vector3(2, 1, 3);
			go.AddComponent<Rigidbody>();
			anim(go, null);
			obj("marker_body", t);
			// Marker positions follow the 2x1x3 box: wheels at the bottom corners (x ±1, y -0.5, z
			// ±1), front and back at z ±1.5, and top at 0.6, just above the 0.5 half height.
			at("marker_wheel", t, -1, -0.5f, 1);
			at("marker_wheel2", t, 1, -0.5f, 1);
			at("marker_wheel3", t, -1, -0.5f, -1);
			at("marker_wheel4", t, 1, -0.5f, -1);
			at("marker_front", t, 0, 0, 1.5f);
			at("marker_back", t, 0, 0, -1.5f);
			at("marker_top", t, 0, 0.6f, 0);
			at("marker_left", t, -1, 0, 0);
			at("marker_right", t, 1, 0, 0);
			at("marker_sensor_front", t, 0, 0, 1.5f);
			at("marker_sensor_front_left", t, -0.8f, 0, 1.5f);
			at("marker_sensor_front_right", t, 0.8f, 0, 1.5f);
			at("marker_radar", t, 0, 0.5f, 0);
		}
		else if (model.StartsWith("wheel"))
		{
			go.AddComponent<WheelCollider>();
			obj("mesh", t);
		}
		else
		{
			Animator a = anim(go, null);
			// the balloon's controller goes on from the launch to its flight
			a.next["anim_gadget_part_02_active"] = "anim_gadget_part_02_active_play";
			// Weapons are triggers unless the name ends with "bullet"; a contact with any trigger
			// side is sent as trigger messages.
			go.AddComponent<BoxCollider>().isTrigger = model.StartsWith("weapon") && !model.EndsWith("bullet");
			at("particle_marker", t, 0, 0, 0.5f);
			// Only these two weapon models get a bullet_marker.
			if (model == "weapon_part_04" || model == "weapon_part_06") at("bullet_marker", t, 0, 0, 0.8f);
			if (model == "gadget_part_01") obj("effect_fire_with_smoke", t).AddComponent<ParticleSystem>();
		}
		return go;
	}
}
