// Stand-in for the Unity engine's player loop and scene loading. Scene files are not written: the host registers a builder for each scene.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class Engine
	{
		internal class Invocation
		{
			public MonoBehaviour owner;
			public string method;
			public float time;
		}

		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static List<Invocation> invokes = new List<Invocation>();
		internal static Scene activeScene = new Scene("");
		internal static Scene dontDestroyScene = new Scene("DontDestroyOnLoad");
		static Dictionary<string, Action> builders = new Dictionary<string, Action>();
		static List<MonoBehaviour> toAwake;
		static string pendingScene;
		static List<AsyncOperation> pendingOps = new List<AsyncOperation>();
		static bool inFrame;

		// called after each scene load with the scene's name
		public static event Action<string> sceneLoaded;

		public static void RegisterScene(string name, Action build) { builders[name] = build; }

		// every object that exists, for the host to look at
		public static List<GameObject> allObjects { get { return new List<GameObject>(objects); } }

		// a fresh engine: no objects, no scene, time at 0
		public static void Reset()
		{
			foreach (GameObject go in objects.ToArray()) destroyTree(go);
			objects.Clear();
			coroutines.Clear();
			invokes.Clear();
			pendingOps.Clear();
			pendingScene = null;
			activeScene = new Scene("");
			Time.time = 0;
			DG.Tweening.DOTween.clear();
		}

		internal static void requestScene(string name, AsyncOperation op)
		{
			if (op != null) pendingOps.Add(op);
			// Outside Engine.Step the scene loads at once, before this call returns, unlike Unity,
			// which finishes a LoadScene in the next frame; inside a frame the load waits for the
			// end of Step.
			if (inFrame) pendingScene = name; else loadScene(name);
		}

		static void loadScene(string name)
		{
			foreach (GameObject go in objects.ToArray())
			{
				if (go.scene != dontDestroyScene && go.transform.parent == null) destroyTree(go);
			}
			activeScene = new Scene(name);
			toAwake = new List<MonoBehaviour>();
			Action build;
			if (builders.TryGetValue(name, out build)) build();
			List<MonoBehaviour> list = toAwake;
			toAwake = null;
			foreach (MonoBehaviour m in list) awake(m);
			foreach (AsyncOperation op in pendingOps) op.isDone = true;
			pendingOps.Clear();
			if (sceneLoaded != null) sceneLoaded(name);
		}

		internal static void destroyTree(GameObject go)
		{
			foreach (Transform child in go.transform.children.ToArray()) destroyTree(child.gameObject);
			// Destroyed objects and components are only flagged and dropped from the list;
			// OnDisable and OnDestroy are not called, unlike Unity.
			foreach (Component c in go.components) c.destroyed = true;
			go.destroyed = true;
			objects.Remove(go);
		}

		internal static void awake(MonoBehaviour m)
		{
			if (m.awoken) return;
			if (toAwake != null) { if (!toAwake.Contains(m)) toAwake.Add(m); return; }
			m.awoken = true;
			m.call("Awake");
		}

		internal static void awakeTree(GameObject go)
		{
			foreach (MonoBehaviour m in go.GetComponentsInChildren<MonoBehaviour>()) awake(m);
		}

		static List<MonoBehaviour> running()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject go in objects.ToArray())
			{
				if (!go.activeInHierarchy) continue;
				foreach (Component c in go.components) if (c is MonoBehaviour && ((MonoBehaviour)c).enabled) list.Add((MonoBehaviour)c);
			}
			return list;
		}

		static bool alive(MonoBehaviour m) { return m && m.enabled && m.gameObject.activeInHierarchy; }

		// one frame: Start, Update, invokes, coroutines, tweens, animators, LateUpdate, then a requested scene load
		public static void Step()
		{
			inFrame = true;
			Time.time += Time.deltaTime;
			List<MonoBehaviour> list = running();
			foreach (MonoBehaviour m in list)
			{
				if (!m.started && alive(m)) { m.started = true; m.call("Start"); }
			}
			foreach (MonoBehaviour m in list) if (alive(m)) m.call("Update");
			foreach (Invocation i in invokes.ToArray())
			{
				if (i.time > Time.time + 1e-4f) continue;
				invokes.Remove(i);
				if (i.owner) i.owner.call(i.method);
			}
			foreach (Coroutine c in coroutines.ToArray())
			{
				if (!c.done && c.ready) c.advance();
			}
			coroutines.RemoveAll(c => c.done);
			DG.Tweening.DOTween.step(Time.deltaTime);
			foreach (GameObject go in objects.ToArray())
			{
				if (!go.activeInHierarchy) continue;
				foreach (Component c in go.components.ToArray())
				{
					if (c is Animator) ((Animator)c).step(Time.deltaTime);
					if (c is ParticleSystem) ((ParticleSystem)c).step(Time.deltaTime);
				}
			}
			foreach (MonoBehaviour m in list) if (alive(m) && m.started) m.call("LateUpdate");
			inFrame = false;
			if (pendingScene != null)
			{
				string name = pendingScene;
				pendingScene = null;
				loadScene(name);
			}
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		string _name;
		internal Scene(string name) { _name = name; }
		public string name { get { return _name; } }
		public static bool operator ==(Scene a, Scene b) { return a._name == b._name; }
		public static bool operator !=(Scene a, Scene b) { return a._name != b._name; }
		public override bool Equals(object o) { return o is Scene && this == (Scene)o; }
		public override int GetHashCode() { return _name == null ? 0 : _name.GetHashCode(); }

		public GameObject[] GetRootGameObjects()
		{
			List<GameObject> roots = new List<GameObject>();
			foreach (GameObject go in Engine.objects) if (go.scene == this && go.transform.parent == null) roots.Add(go);
			return roots.ToArray();
		}
	}

	public static class SceneManager
	{
		public static Scene GetActiveScene() { return Engine.activeScene; }

		// the scene loads at the end of the frame
		public static void LoadScene(string sceneName) { Engine.requestScene(sceneName, null); }

		public static AsyncOperation LoadSceneAsync(string sceneName)
		{
			AsyncOperation op = new AsyncOperation();
			Engine.requestScene(sceneName, op);
			return op;
		}
	}
}
