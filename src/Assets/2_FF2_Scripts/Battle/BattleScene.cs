/*
 * Runs one battle between the player's truck and the map's enemy truck. Start loads both trucks'
 * data, links them as opponents and moves the scene from START to FIGHT. Setting RESULT ends the
 * battle for good: it stops both trucks, updates the unlocked level and the best star count, saves
 * the user data, and after resultDuration fades to the loading scene with Home as its target. The
 * static instance points at the last BattleScene to wake.
 */
using UnityEngine;

public class BattleScene : MonoBehaviour {

	public enum State {
		START,
		FIGHT,
		RESULT
	}

	public static BattleScene instance;

	public Truck playerTruck;
	public Truck enemyTruck;

	//seconds shown on the result before going back home
	public float resultDuration = 3f;

	[HideInInspector]
	public State state = State.START;

	int level;
	float startTime;

	void Awake() {
		instance = this;
	}

	void Start() {
		FBFade.instance.fadeIn(Config.instance.fadeDuration);
		level = FFGame.instance.currentLevel;

		FBClassData userTruck = FBGameData.instance.getClassData("UserTruck");
		// The player's truck comes from every UserTruck object with truckId 1, the enemy from the
		// Map object for this level.
		playerTruck.data = new TruckData("Truck 1", userTruck.getObjects("truckId", new FBValue(1)));
		FBClassObject mapData = FBGameData.instance.getClassData("Map").getObject("map", new FBValue(level));
		enemyTruck.data = new TruckData(mapData);

		playerTruck.index = 0;
		enemyTruck.index = 1;
		playerTruck.opponent = enemyTruck;
		enemyTruck.opponent = playerTruck;

		// The trucks are initialised while in START; FIGHT, and with it the star clock, starts
		// only after both are ready.
		setState(State.START);
		playerTruck.init();
		enemyTruck.init();
		setState(State.FIGHT);
	}

	public void setState(State newState) {
		// Once RESULT is set, every later call is ignored, so the result runs only once.
		if (state == State.RESULT) {
			return;
		}
		state = newState;
		if (state == State.START) {
			playerTruck.state = enemyTruck.state = Truck.State.START;
		} else if (state == State.FIGHT) {
			startTime = Time.time;
			playerTruck.state = enemyTruck.state = Truck.State.FIGHT;
		} else if (state == State.RESULT) {
			showResult();
		}
	}

	void showResult() {
		stopTruck(playerTruck);
		stopTruck(enemyTruck);

		// A new player's demo battle unlocks level 1 whether won or lost; otherwise only a win,
		// enemy HP at 0 or below, saves stars and raises the unlocked level.
		if (FFGame.instance.unlockedLevel == -1 && level == Config.instance.demoBattleID) {
			FFGame.instance.unlockedLevel = 1;
		} else if (enemyTruck.data.hp <= 0) {
			saveStars(getStars());
			if (FFGame.instance.unlockedLevel < level + 1) {
				FFGame.instance.unlockedLevel = level + 1;
			}
		}
		FBGameData.instance.saveGameDatabase(true);

		Config.instance.loadScene = "Home";
		Config.instance.currentHintType = LoadScene.HintType.TEXT;
		Invoke("backHome", resultDuration);
	}

	void stopTruck(Truck truck) {
		truck.state = Truck.State.IDLE;
		if (truck.bodyItem && truck.bodyItem.rigidBody) {
			truck.bodyItem.rigidBody.velocity = Vector3.zero;
		}
	}

	//1 for the win, +2 with half the HP left, +4 inside one minute
	public int getStars() {
		// Winning in 45 s with 160 of 300 HP gives 1 + 2 + 4 = 7.
		int stars = 1;
		if (playerTruck.data.hp >= playerTruck.data.maxHp / 2) {
			stars += 2;
		}
		if (Time.time - startTime <= 60f) {
			stars += 4;
		}
		return stars;
	}

	void saveStars(int stars) {
		FBClassData userStar = FBGameData.instance.getClassData("UserStar");
		FBClassObject star = userStar.getObject("map", new FBValue(level));
		// A first win adds a UserStar object for the map; afterwards only a higher count replaces
		// the saved one.
		if (star == null) {
			star = userStar.addObject();
			star.setFieldValue("map", new FBValue(level));
		} else if (star.getFieldValue("star").intValue >= stars) {
			return;
		}
		star.setFieldValue("star", new FBValue(stars));
	}

	void backHome() {
		FBFade.instance.loadSceneAsyncAndFadeOut("LoadScene", Config.instance.fadeDuration);
	}
}
