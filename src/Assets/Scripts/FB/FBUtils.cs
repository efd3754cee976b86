/*
 * Stateless helpers that walk Transform hierarchies recursively or wrap a single engine call.
 */
using UnityEngine;

public static class FBUtils {

	//first child of that name under parent, inactive ones too
	public static Transform findChildRecursively(Transform parent, string name) {
		// Depth-first: a match anywhere under an earlier child wins over a direct child that comes
		// later.
		foreach (Transform child in parent) {
			if (child.name == name) {
				return child;
			}
			Transform found = findChildRecursively(child, name);
			if (found) {
				return found;
			}
		}
		return null;
	}

	public static T addMissingComponent<T>(GameObject obj) where T : Component, new() {
		T component = obj.GetComponent<T>();
		// The existing component is returned when there is one, so repeated calls add at most one.
		return component ? component : obj.AddComponent<T>();
	}

	public static void setLayerRecursively(GameObject obj, int layer) {
		obj.layer = layer;
		foreach (Transform child in obj.transform) {
			setLayerRecursively(child.gameObject, layer);
		}
	}

	public static void log(string msg) {
		Debug.Log(msg);
	}
}
