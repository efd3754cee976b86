//the player's progress and the way into a battle
public class FFGame {

	static FFGame _instance;

	public static FFGame instance {
		get {
			if (_instance == null) {
				_instance = new FFGame();
			}
			return _instance;
		}
		set { _instance = value; }
	}

	//the level the battle scene plays
	public int currentLevel;

	//highest unlocked level, -1 for a new player; kept in the user data
	public int unlockedLevel {
		get { return userInfo().getFieldValue("unlockedLevel").intValue; }
		set { userInfo().setFieldValue("unlockedLevel", new FBValue(value)); }
	}

	FBClassObject userInfo() {
		return FBGameData.instance.getClassData("UserInfo").getObject(1);
	}

	public void startBattle(int level) {
		currentLevel = level;
		Config.instance.loadScene = "Battle";
		Config.instance.currentHintType = LoadScene.HintType.TOBATTLE;
		FBFade.instance.loadSceneAsyncAndFadeOut("LoadScene", Config.instance.fadeDuration);
	}
}
