using System.Collections.Generic;
using UnityEngine;

public class FBPoolManager : MonoBehaviour {

	public static FBPoolManager instance;

	//the scene gives the pool its prefabs, found by name
	public List<GameObject> prefabs;

	List<GameObject> pool = new List<GameObject>();
	HashSet<GameObject> handedOut = new HashSet<GameObject>();

	void Awake() {
		instance = this;
	}

	//an inactive clone of the prefab of that name, reused once it is back in the pool
	public GameObject getPoolObject(string name) {
		pool.RemoveAll(o => !o);
		foreach (GameObject obj in pool) {
			if (obj.name == name && !handedOut.Contains(obj)) {
				handedOut.Add(obj);
				return obj;
			}
		}
		GameObject prefab = prefabs.Find(p => p && p.name == name);
		if (!prefab) {
			FBUtils.log("no pool prefab " + name);
			return null;
		}
		GameObject result = Instantiate(prefab, transform);
		result.name = name;
		result.SetActive(false);
		pool.Add(result);
		handedOut.Add(result);
		return result;
	}

	//false if the object is not the pool's
	public bool returnObjectToPool(GameObject obj) {
		if (!obj || !pool.Contains(obj)) {
			return false;
		}
		obj.SetActive(false);
		obj.transform.SetParent(transform, false);
		handedOut.Remove(obj);
		return true;
	}
}
