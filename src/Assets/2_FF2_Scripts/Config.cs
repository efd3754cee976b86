//the game's settings
public class Config {

	static Config _instance;

	public static Config instance {
		get {
			if (_instance == null) {
				_instance = new Config();
			}
			return _instance;
		}
		set { _instance = value; }
	}

	public float fadeDuration = 0.5f;
	public float logoDuration = 2f;

	public bool isPlayingSfx = true;
	public bool isPlayingBgm = true;

	//the boot shows the logo first
	public LoadScene.HintType currentHintType = LoadScene.HintType.LOGOVNG;
	//the scene the loading screen goes on to
	public string loadScene = "Home";

	//the map of a new player's first battle
	public int demoBattleID = 0;

	public float maxHp = 300f;
	public float maxVelocity = 10f;
}
