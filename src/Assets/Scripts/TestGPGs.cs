/*
 * Drives a test screen for FBGooglePlayGames. Start hands the service a SampleUserData and
 * authenticates once per run, and buttons call the service's achievement, leaderboard, sign-out
 * and cloud-save methods. The static sAutoAuthenticate flag marks that no login attempt has been
 * made yet. It drops to false after the first Authenticate call and returns to true only on
 * sign-out. Update shows the login result and DebugInfo only while the flag is false.
 * SampleUserData keeps a level and a gold count, saves them as "level=N;gold=N" and merges by
 * taking the larger of each.
 */
using UnityEngine;
using UnityEngine.UI;

public class TestGPGs : MonoBehaviour {

	/// <summary>
	/// Static, so it survives reloads of this scene, and Authenticate is not called again until
	/// sign-out resets it.
	/// </summary>
	private static bool sAutoAuthenticate = true;
	public Text txtLogin;
	public Text txtDebug;

	private SampleUserData mUserData;
	
	// Use this for initialization
	void Start () {
		DEBUG ("Start");
		txtDebug.text = "Debug";
		mUserData = new SampleUserData ();
		FBGooglePlayGames.Instance.InitUserData(mUserData);
		if (sAutoAuthenticate) {
			FBGooglePlayGames.Instance.Authenticate();
			sAutoAuthenticate = false;
		}
	}
	
	// Update is called once per frame
	void Update () {
		if (sAutoAuthenticate) {
			// True means no attempt has been made since start or sign-out, so the service status
			// is not read.
			txtLogin.text = "Log In";
		} else {
			if (FBGooglePlayGames.Instance.Authenticated) {
				txtLogin.text = "Log In: OK";
			} else {
				txtLogin.text = "Log In: Failed";
			}
			txtDebug.text = FBGooglePlayGames.Instance.DebugInfo();
		}
	}

	public void btLoginOnClick(){
		DEBUG ("btLoginOnClick");
		if (sAutoAuthenticate) {
			FBGooglePlayGames.Instance.Authenticate();
			sAutoAuthenticate = false;
		}
	}
	
	public void btAchievementsUIOnClick(){
		DEBUG ("btAchievementsUIOnClick");
		FBGooglePlayGames.Instance.ShowAchievementsUI();
	}
	
	public void btShowLeaderBoardOnClick(){
		DEBUG ("btShowLeaderBoardOnClick");
		FBGooglePlayGames.Instance.ShowLeaderboardUI ("YOUR_LEADERBOARD_ID");
	}
	
	public void btUnlockAchiOnClick(){
		DEBUG ("btUnlockAchiOnClick");
		FBGooglePlayGames.Instance.UnlockAchievement ("YOUR_ACHIEVEMENT_ID_UNLOCK");
	}
	
	public void btIncAchiOnClick(){
		DEBUG ("btIncAchiOnClick");
		FBGooglePlayGames.Instance.IncrementAchievement ("YOUR_ACHIEVEMENT_ID_INCREMENT", 10);
	}
	
	public void btPostLeaderBoardOnClick(){
		DEBUG ("btPostLeaderBoardOnClick");
		FBGooglePlayGames.Instance.PostScoreToLeaderBoard ("YOUR_LEADERBOARD_ID", 10, null);
	}
	
	public void btSignOutOnClick(){
		DEBUG ("btSignOutOnClick");
		FBGooglePlayGames.Instance.SignOut ();
		sAutoAuthenticate = true;
	}
	
	public void btLoadSavedGameOnClick(){
		DEBUG ("btLoadSavedGameOnClick");
		FBGooglePlayGames.Instance.LoadFromCloud ();
	}
	
	public void btAddLevelOnClick(){
		DEBUG ("btAddLevelOnClick");
		// Only changes the local object; nothing here calls the service, and saving happens in
		// btSavedGameOnClick.
		mUserData.IncProgress ("level", 1);
	}
	
	public void btAddGoldOnClick(){
		DEBUG ("btAddGoldOnClick");
		mUserData.IncProgress ("gold", 500);
	}
	
	public void btSavedGameOnClick(){
		DEBUG ("btSavedGameOnClick");
		FBGooglePlayGames.Instance.SaveProgress ();
	}

	public void DEBUG(string msg){
		Debug.Log ("TestGPGs: "+msg);
	}
}

internal class SampleUserData : FFUserData
{
	private int level;
	private int gold;
	
	public SampleUserData ()
	{
		Initialize ();
	}
	
	internal void IncProgress (string att, int value)
	{
		if (att.Equals ("level")) {
			level += value;
		}
		if (att.Equals ("gold")) {
			gold += value;
		}
	}
	
	/// <summary>
	/// Expects level first and gold second, separated by ';': "level=7;gold=300" sets level 7 and
	/// gold 300. A null or empty string leaves both values unchanged.
	/// </summary>
	internal override void FromString (string s)
	{
		if (!string.IsNullOrEmpty (s)) {
			string[] strings = s.Split (';');
			if (strings [0].StartsWith ("level=")) {
				string[] level_value = strings [0].Split ('=');
				level = int.Parse (level_value [1]);
			}
			if (strings [1].StartsWith ("gold=")) {
				string[] gold_value = strings [1].Split ('=');
				gold = int.Parse (gold_value [1]);
			}
		}
	}
	
	internal override void Initialize ()
	{
		// Fresh data starts at level 1 and gold 1, which the constructor applies.
		level = gold = 1;
	}
	
	internal override void MergeWith (FFUserData diffData)
	{
		// This is an exact type check, so a subclass of SampleUserData is not merged.
		if (diffData.GetType() == typeof(SampleUserData)) {
			SampleUserData newData = (SampleUserData)diffData;
			// Each field keeps the larger value: local level 3 and gold 100 merged with level 2
			// and gold 500 give level 3 and gold 500.
			if (newData.level > level) {
				level = newData.level;
			}
			if (newData.gold > gold) {
				gold = newData.gold;
			}
		}
	}
	
	internal override void MergeWithCloud (byte[] cloudData)
	{
		SampleUserData diffData = new SampleUserData ();
		// Cloud bytes are decoded with the default encoding and parsed into a temporary object, so
		// MergeWith's larger-value rule applies to cloud data too.
		diffData.FromString (System.Text.Encoding.Default.GetString (cloudData));
		MergeWith (diffData);
	}
	
	internal override string ToSaveString ()
	{
		return "level=" + level + ";gold=" + gold;
	}
}
