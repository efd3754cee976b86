/*
 * Hooks closures onto existing EventTriggers to give interactive objects a hover animation; each
 * closure reads the name of the first clip playing on Animator layer 0 and uses it as the state
 * name, switching between a plain state and its "_select" twin. The lazily created instance holds
 * no state, and each call appends new entries without looking for ones added before.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class FBUIManager {

	static FBUIManager _instance;

	public static FBUIManager instance {
		get {
			if (_instance == null) {
				_instance = new FBUIManager();
			}
			return _instance;
		}
	}

	//the interactive objects (those with an EventTrigger) under root, or in the whole scene, show the pointer:
	//entering plays "<state>_select" on their Animator, leaving plays "<state>" again
	public void initSceneInteractiveObjects(Scene scene, Transform root) {
		// A null root falls back to every root object of the scene; inactive children are searched
		// too.
		GameObject[] roots = root ? new GameObject[] { root.gameObject } : scene.GetRootGameObjects();
		foreach (GameObject obj in roots) {
			foreach (EventTrigger trigger in obj.GetComponentsInChildren<EventTrigger>(true)) {
				Animator anim = trigger.GetComponent<Animator>();
				if (!anim) {
					continue;
				}

				EventTrigger.Entry enter = new EventTrigger.Entry();
				enter.eventID = EventTriggerType.PointerEnter;
				enter.callback.AddListener((data) => {
					string state = currentState(anim);
					// Example: while clip "door" plays, entering plays "door_select"; a clip
					// already containing "_select" is left alone.
					if (state != null && state.IndexOf("_select") < 0) {
						anim.Play(state + "_select");
					}
				});
				trigger.triggers.Add(enter);

				EventTrigger.Entry exit = new EventTrigger.Entry();
				exit.eventID = EventTriggerType.PointerExit;
				exit.callback.AddListener((data) => {
					string state = currentState(anim);
					if (state != null && state.IndexOf("_select") >= 0) {
						// Cuts at the first "_select", so "door_select" goes back to "door".
						anim.Play(state.Substring(0, state.IndexOf("_select")));
					}
				});
				trigger.triggers.Add(exit);
			}
		}
	}

	static string currentState(Animator anim) {
		AnimatorClipInfo[] clips = anim.GetCurrentAnimatorClipInfo(0);
		return clips.Length > 0 ? clips[0].clip.name : null;
	}
}
