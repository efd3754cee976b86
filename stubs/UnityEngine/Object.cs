// Stand-in for the Unity engine's object model: Object (Instantiate clones a whole hierarchy, Destroy, the null test), GameObject and Component.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public class HideInInspector : Attribute {}
	public class SerializeField : Attribute {}

	public class Object
	{
		string _name = "";
		internal bool destroyed;

		public virtual string name { get { return _name; } set { _name = value; } }

		public static implicit operator bool(Object o) { return !isNull(o); }
		static bool isNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static bool operator ==(Object a, Object b)
		{
			if (isNull(a) || isNull(b)) return isNull(a) && isNull(b);
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return this == (o as Object); }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name; }

		public static T Instantiate<T>(T original) where T : Object { return Instantiate(original, null); }

		// the copy keeps its local position, rotation and scale under the given parent
		public static T Instantiate<T>(T original, Transform parent) where T : Object
		{
			GameObject source = original is Component ? ((Component)(Object)original).gameObject : (GameObject)(Object)original;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject copy = cloneTree(source, map);
			copy.name = source.name + "(Clone)";
			copy.transform.setParent(parent, false);
			foreach (KeyValuePair<Object, Object> pair in map)
			{
				if (pair.Key is Component && !(pair.Key is Transform))
				{
					copyFields((Component)pair.Key, (Component)pair.Value, map);
				}
			}
			Engine.awakeTree(copy);
			return (T)(original is Component ? map[original] : copy);
		}

		static GameObject cloneTree(GameObject source, Dictionary<Object, Object> map)
		{
			GameObject copy = new GameObject(source.name);
			copy.activeSelf = source.activeSelf;
			copy.layer = source.layer;
			map[source] = copy;
			Transform st = source.transform, ct = copy.transform;
			ct.localPosition = st.localPosition;
			ct.localRotation = st.localRotation;
			ct.localScale = st.localScale;
			map[st] = ct;
			foreach (Component c in source.components)
			{
				if (c is Transform) continue;
				Component cc = (Component)Activator.CreateInstance(c.GetType());
				cc.gameObject = copy;
				copy.components.Add(cc);
				map[c] = cc;
			}
			foreach (Transform child in st.children)
			{
				cloneTree(child.gameObject, map).transform.setParent(ct, false);
			}
			return copy;
		}

		// engine components keep all their state; game scripts keep their serialized (public) fields,
		// the rest comes from their constructor, as in the engine
		static void copyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			bool builtIn = from.GetType().Assembly == typeof(Object).Assembly;
			for (Type t = from.GetType(); t != typeof(Component) && t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					// A public field marked NonSerialized is copied too, unlike Unity, which skips
					// it.
					if (builtIn || f.IsPublic || f.IsDefined(typeof(SerializeField), false))
					{
						f.SetValue(to, remap(f.GetValue(from), map));
					}
				}
			}
		}

		internal static object remap(object value, Dictionary<Object, Object> map)
		{
			if (value == null) return null;
			Object o = value as Object;
			if (!ReferenceEquals(o, null)) return map.ContainsKey(o) ? map[o] : o;
			if (value is Delegate) return remapDelegate((Delegate)value, map);
			Type t = value.GetType();
			if (t.IsArray)
			{
				Array a = (Array)((Array)value).Clone();
				for (int i = 0; i < a.Length; ++i) a.SetValue(remap(a.GetValue(i), map), i);
				return a;
			}
			if (value is IList && t.IsGenericType)
			{
				IList list = (IList)Activator.CreateInstance(t);
				foreach (object e in (IList)value) list.Add(remap(e, map));
				return list;
			}
			if (value is IDictionary && t.IsGenericType)
			{
				// The dictionary is copied with its entries. Unity does not serialize
				// dictionaries, so in Unity a clone keeps what its constructor made.
				return Activator.CreateInstance(t, value);
			}
			if (value is ICopyable) return ((ICopyable)value).copy(map);
			return value;
		}

		// listeners that point into the copied hierarchy are pointed at the copy
		static Delegate remapDelegate(Delegate d, Dictionary<Object, Object> map)
		{
			// Unity does not serialize plain delegate fields, so in Unity a clone keeps what its
			// constructor made. Here each listener is copied, and a closure object is cloned with
			// its fields remapped.
			Delegate result = null;
			foreach (Delegate one in d.GetInvocationList())
			{
				object target = one.Target;
				if (target is Object)
				{
					target = remap(target, map);
				}
				else if (target != null && target.GetType().Name.Contains("<"))
				{
					object closure = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(target, null);
					foreach (FieldInfo f in closure.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					{
						f.SetValue(closure, remap(f.GetValue(closure), map));
					}
					target = closure;
				}
				result = Delegate.Combine(result, target == null ? one : Delegate.CreateDelegate(one.GetType(), target, one.Method));
			}
			return result;
		}

		public static void Destroy(Object o)
		{
			// Destruction takes effect at once here, unlike Unity, which destroys the object only
			// after the current update loop.
			if (!o) return;
			if (o is GameObject)
			{
				GameObject go = (GameObject)o;
				// The object leaves its parent at once and no longer counts among its children. In
				// Unity it stays there until the delayed destruction.
				go.transform.setParent(null, true);
				Engine.destroyTree(go);
			}
			else if (o is Component)
			{
				Component c = (Component)o;
				c.destroyed = true;
				c.gameObject.components.Remove(c);
			}
		}

		public static void DontDestroyOnLoad(Object o)
		{
			GameObject go = o is Component ? ((Component)o).gameObject : (GameObject)o;
			go.transform.root.gameObject.setScene(Engine.dontDestroyScene);
		}
	}

	// a plain class held by a component that copies itself when the component is cloned
	internal interface ICopyable
	{
		object copy(Dictionary<Object, Object> map);
	}

	public class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		bool _active = true;
		public int layer;
		internal Scene _scene;

		public GameObject() : this("New Game Object") {}

		public GameObject(string name)
		{
			this.name = name;
			_scene = Engine.activeScene;
			Transform t = new Transform();
			t.gameObject = this;
			components.Add(t);
			Engine.objects.Add(this);
		}

		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return (Transform)components[0]; } }
		public Scene scene { get { return _scene; } }

		internal void setScene(Scene s)
		{
			_scene = s;
			foreach (Transform c in transform.children) c.gameObject.setScene(s);
		}

		public bool activeSelf { get { return _active; } internal set { _active = value; } }

		public bool activeInHierarchy
		{
			get { return _active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			if (_active == value) return;
			_active = value;
			if (value && activeInHierarchy) Engine.awakeTree(this);
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T c = new T();
			c.gameObject = this;
			components.Add(c);
			// empty lists for public list fields, as the engine's serializer gives them
			foreach (FieldInfo f in typeof(T).GetFields(BindingFlags.Instance | BindingFlags.Public))
			{
				if (f.GetValue(c) == null && f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>))
				{
					f.SetValue(c, Activator.CreateInstance(f.FieldType));
				}
			}
			if (c is MonoBehaviour && activeInHierarchy) Engine.awake((MonoBehaviour)(Component)c);
			return c;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components) if (c is T) return (T)(object)c;
			return default(T);
		}

		public T[] GetComponents<T>()
		{
			List<T> result = new List<T>();
			foreach (Component c in components) if (c is T) result.Add((T)(object)c);
			return result.ToArray();
		}

		public T GetComponentInChildren<T>()
		{
			T[] all = GetComponentsInChildren<T>(false);
			return all.Length > 0 ? all[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			List<T> result = new List<T>();
			collect(this, result, includeInactive);
			return result.ToArray();
		}

		static void collect<T>(GameObject go, List<T> result, bool includeInactive)
		{
			if (!includeInactive && !go.activeInHierarchy) return;
			foreach (Component c in go.components) if (c is T) result.Add((T)(object)c);
			foreach (Transform child in go.transform.children) collect(child.gameObject, result, includeInactive);
		}

		public T GetComponentInParent<T>()
		{
			for (Transform t = transform; t != null; t = t.parent)
			{
				T c = t.gameObject.GetComponent<T>();
				if (c != null) return c;
			}
			return default(T);
		}

		// calls the method of that name on every script of this object
		public void SendMessage(string methodName, object value = null)
		{
			foreach (Component c in components.ToArray())
			{
				// A method name that no script has is skipped silently, unlike Unity, whose
				// default SendMessage logs an error when there is no receiver.
				if (c is MonoBehaviour && c) ((MonoBehaviour)c).call(methodName, value);
			}
		}

		// active objects of that name
		public static GameObject Find(string name)
		{
			// The name is compared whole, unlike Unity, where a name with a slash is followed as a
			// path through the hierarchy.
			foreach (GameObject go in Engine.objects.ToArray())
			{
				if (go.name == name && go.activeInHierarchy) return go;
			}
			return null;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return gameObject.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return gameObject.GetComponentInParent<T>(); }
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}
}
