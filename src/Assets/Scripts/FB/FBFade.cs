/*
 * Keeps a single, scene-surviving fade level, alpha, and animates it with coroutines: fadeIn takes
 * it to 0, and loadSceneAsyncAndFadeOut takes it to 1 and then loads a scene asynchronously. Both
 * starters stop any running fade first, so the newer fade replaces the older one.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class FBFade : MonoBehaviour {

	static FBFade _instance;

	//0 shows the scene, 1 is all black
	public float alpha = 1;

	//made on first use and kept across scenes
	public static FBFade instance {
		get {
			if (!_instance) {
				GameObject obj = new GameObject("FBFade");
				DontDestroyOnLoad(obj);
				_instance = obj.AddComponent<FBFade>();
			}
			return _instance;
		}
	}

	public void fadeIn(float duration) {
		StopAllCoroutines();
		StartCoroutine(fadeInRoutine(duration));
	}

	public IEnumerator fadeInRoutine(float duration) {
		return fadeTo(0, duration);
	}

	public IEnumerator fadeOutRoutine(float duration) {
		return fadeTo(1, duration);
	}

	IEnumerator fadeTo(float target, float duration) {
		float from = alpha;
		for (float t = 0; t < duration; t += Time.deltaTime) {
			alpha = Mathf.Lerp(from, target, t / duration);
			yield return null;
		}
		// Ends exactly on target; a zero duration sets it at once.
		alpha = target;
	}

	public void loadSceneAsyncAndFadeOut(string scene, float duration) {
		StopAllCoroutines();
		StartCoroutine(loadSceneRoutine(scene, duration));
	}

	IEnumerator loadSceneRoutine(string scene, float duration) {
		yield return fadeOutRoutine(duration);
		yield return SceneManager.LoadSceneAsync(scene);
	}
}
