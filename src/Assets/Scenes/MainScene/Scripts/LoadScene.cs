/*
 * Shows one loading-screen variant chosen by Config.instance.currentHintType, then moves on to the
 * next scene. Start calls initHint, which turns on the matching child under objectsToShow and
 * starts a coroutine by its string name. Each coroutine fades in, waits logoDuration, fades out
 * and loads Config.instance.loadScene, except the logo variant, which sets the hint type to TEXT
 * and loads "Logo". NONE loads the target scene at once with no fade.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LoadScene : MonoBehaviour {

	public enum HintType{TEXT, NONE, TOBATTLE, BACKHOME, STARTGAME, LOGOVNG};
	public Transform objectsToShow;
	/// <summary>
	/// Static, so it is shared across instances and scene loads; it is filled from the text
	/// dictionary once and rebuilt only when it is null or empty.
	/// </summary>
	public static List<string> allHints;

	void Start(){
		initHint ();
	}

	void initHint(){
		if (Config.instance.currentHintType == HintType.TEXT) {
			Transform hintTextObj = FBUtils.findChildRecursively (objectsToShow, "hintText");
			Text hintText = FBUtils.findChildRecursively (hintTextObj, "DisplayText").GetComponent<Text> ();

			if (hintText) {
				// Collects the value of every text entry whose key contains "TXT_HINT"; if none
				// match, the list stays empty and the text keeps its value from the scene.
				if (allHints == null || allHints.Count <= 0) {
					allHints = new List<string> ();
					Dictionary<string,string> textDictionary = FBTextManager.instance.getCurrentTextDictionary ();

					foreach (KeyValuePair<string,string> pair in textDictionary) {
						if (pair.Key.Contains ("TXT_HINT")) {
							allHints.Add (pair.Value);
						}
					}
				}

				if (allHints.Count > 0) {
					// Integer Random.Range excludes the upper bound, so with 5 hints rndIdx is 0
					// to 4.
					int rndIdx = UnityEngine.Random.Range (0, allHints.Count);
					hintText.text = allHints [rndIdx];
				}

			}
			hintTextObj.gameObject.SetActive (true);
			// The coroutine is started by name, so this string must match the method name.
			StartCoroutine ("loadGame");
		} else if (Config.instance.currentHintType == HintType.TOBATTLE) {
			Transform hintImgBattle = FBUtils.findChildRecursively (objectsToShow, "hintImgBattle");
			hintImgBattle.gameObject.SetActive (true);
			StartCoroutine ("loadGame");
		} else if (Config.instance.currentHintType == HintType.NONE) {
			SceneManager.LoadScene (Config.instance.loadScene);
		} else if (Config.instance.currentHintType == HintType.STARTGAME) {
			Transform hintImgStartGame = FBUtils.findChildRecursively (objectsToShow, "hintImgStartGame");
			hintImgStartGame.gameObject.SetActive (true);
			StartCoroutine ("hintStartGame");
		} else if (Config.instance.currentHintType == HintType.LOGOVNG) {
			Transform logoOblerex = FBUtils.findChildRecursively (objectsToShow, "logoOblerex");
			logoOblerex.gameObject.SetActive (true);
			StartCoroutine ("showLogoOblerex");


		}
	}
		
	/// <summary>
	/// The image stays up for 2 × fadeDuration + logoDuration seconds; with a fade of 0.5 and a
	/// logo time of 2, the scene changes after 3 seconds.
	/// </summary>
	IEnumerator hintStartGame(){
		yield return FBFade.instance.fadeInRoutine (Config.instance.fadeDuration);
		yield return new WaitForSeconds (Config.instance.logoDuration);
		yield return FBFade.instance.fadeOutRoutine (Config.instance.fadeDuration);

		SceneManager.LoadScene (Config.instance.loadScene);
	}

	IEnumerator loadGame(){
		yield return FBFade.instance.fadeInRoutine (Config.instance.fadeDuration);
		yield return new WaitForSeconds(Config.instance.logoDuration);
		yield return FBFade.instance.fadeOutRoutine (Config.instance.fadeDuration);

		SceneManager.LoadScene (Config.instance.loadScene);
	}

	IEnumerator showLogoOblerex(){
		yield return FBFade.instance.fadeInRoutine (Config.instance.fadeDuration);
		yield return new WaitForSeconds(Config.instance.logoDuration);
		yield return FBFade.instance.fadeOutRoutine (Config.instance.fadeDuration);
		// Switching to TEXT before loading means the next pass through this scene shows a text
		// hint unless a caller sets another type first.
		Config.instance.currentHintType = HintType.TEXT;
		SceneManager.LoadScene ("Logo");
	}
}
