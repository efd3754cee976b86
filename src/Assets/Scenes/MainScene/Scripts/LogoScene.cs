/*
 * Runs the title screen. Clicking start hides the button and logo, plays a door sound and sets
 * shouldOpen, and Update then eases the door toward a yaw 90 degrees below its starting one. Once
 * the door is within 3 degrees of that target, loadGame runs once. It either starts the demo
 * battle or routes to Home through LoadScene with hint type NONE.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;

public class LogoScene : MonoBehaviour {

	public static LogoScene instance;

	public GameObject startBtn;
	public GameObject gameLogo;

	public Transform door;
	private Quaternion targetDoorRot;
	private bool shouldOpen;
	private bool loading;

	void Awake(){
		instance = this;
	}
	// Use this for initialization
	void Start () {
		FBFade.instance.fadeIn (Config.instance.fadeDuration);
		shouldOpen = false;
		// The target is the starting rotation turned -90 degrees about y, with x and z unchanged.
		targetDoorRot = Quaternion.Euler (door.rotation.eulerAngles.x, door.rotation.eulerAngles.y - 90, door.rotation.eulerAngles.z);
		Config.instance.isPlayingSfx = true;
		Config.instance.isPlayingBgm = true;
	}
	
	// Update is called once per frame
	void Update () {
		if (shouldOpen) {
			// Slerp with t = deltaTime × 5 covers a fixed share of the remaining angle each frame,
			// so the door slows as it closes in; at 60 fps each frame covers about 8 percent.
			door.rotation = Quaternion.Slerp(door.rotation, targetDoorRot, Time.deltaTime * 5f);
		}

		// The loading flag keeps loadGame from starting again on later frames while the door stays
		// near the target.
		if (Mathf.Abs(door.rotation.eulerAngles.y - targetDoorRot.eulerAngles.y) <= 3f && !loading) {
			loading = true;
			StartCoroutine ("loadGame");
		}
	}

	public void public_onLoadGame(){
		startBtn.gameObject.SetActive (false);
		gameLogo.SetActive (false);
		shouldOpen = true;
		FBSoundManagerWwise.instance.playEvent ("Intro_Door_Open", door.gameObject);
	}

	IEnumerator loadGame(){
		// An unlockedLevel of -1 goes straight into battle Config.instance.demoBattleID; any other
		// value goes to Home.
		if (FFGame.instance.unlockedLevel == -1) {
			FFGame.instance.startBattle (Config.instance.demoBattleID);
		} else {
			Config.instance.loadScene = "Home";
			Config.instance.currentHintType = LoadScene.HintType.NONE;
			// LoadScene reads the loadScene and currentHintType values set just above, so they
			// must be assigned before this load.
			FBFade.instance.loadSceneAsyncAndFadeOut("LoadScene", Config.instance.fadeDuration);
		}
		yield return null;
	}

	public void onPointerEnter(){
		startBtn.GetComponent<Animator>().Play("ui_button_play_idle_select");

	}

	public void onPointerExit(){
		startBtn.GetComponent<Animator>().Play("ui_button_play_idle");
	}

	public void onPointerClick(){
		FBSoundManagerWwise.instance.playEvent ("Battle_Map_Action", startBtn);
		startBtn.GetComponent<Animator>().Play("ui_button_play_idle_select_click");
		public_onLoadGame();
	}

}
