// Stand-in for the Unity engine's MonoBehaviour: messages found by name, coroutines, Invoke.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;
		static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

		internal static MethodInfo findMethod(Type type, string name)
		{
			string key = type.FullName + "." + name;
			MethodInfo m;
			if (!methods.TryGetValue(key, out m))
			{
				for (Type t = type; t != null && m == null; t = t.BaseType)
				{
					foreach (MethodInfo c in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (c.Name == name && c.GetParameters().Length <= 1) { m = c; break; }
					}
				}
				methods[key] = m;
			}
			return m;
		}

		internal object call(string name, object arg = null)
		{
			MethodInfo m = findMethod(GetType(), name);
			if (m == null) return null;
			try
			{
				return m.Invoke(this, m.GetParameters().Length == 1 ? new object[] { arg } : null);
			}
			catch (TargetInvocationException e)
			{
				System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
				return null;
			}
		}

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Coroutine c = new Coroutine(this, routine);
			Engine.coroutines.Add(c);
			c.advance();
			return c;
		}

		public Coroutine StartCoroutine(string methodName)
		{
			return StartCoroutine((IEnumerator)call(methodName));
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine c in Engine.coroutines) if (c.owner == this) c.done = true;
		}

		public void Invoke(string methodName, float time)
		{
			Engine.invokes.Add(new Engine.Invocation { owner = this, method = methodName, time = Time.time + time });
		}

		public void CancelInvoke(string methodName)
		{
			Engine.invokes.RemoveAll(i => i.owner == this && i.method == methodName);
		}
	}

	public class YieldInstruction {}

	public class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
	}

	// runs an IEnumerator a step a frame; nested IEnumerators run inside it
	public class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		Stack<IEnumerator> stack = new Stack<IEnumerator>();
		object waitFor;
		float waitUntil;
		internal bool done;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			if (routine == null) done = true; else stack.Push(routine);
		}

		internal bool ready
		{
			get
			{
				if (waitFor is Coroutine) return ((Coroutine)waitFor).done;
				if (waitFor is AsyncOperation) return ((AsyncOperation)waitFor).isDone;
				return Time.time >= waitUntil - 1e-4f;
			}
		}

		internal void advance()
		{
			waitFor = null;
			waitUntil = 0;
			while (!done)
			{
				if (!owner || !owner.gameObject.activeInHierarchy) { done = true; return; }
				IEnumerator top = stack.Peek();
				if (!top.MoveNext())
				{
					stack.Pop();
					if (stack.Count == 0) done = true;
					continue;
				}
				object current = top.Current;
				if (current is IEnumerator) { stack.Push((IEnumerator)current); continue; }
				if (current is WaitForSeconds) waitUntil = Time.time + ((WaitForSeconds)current).seconds;
				else if (current is Coroutine || current is AsyncOperation) waitFor = current;
				else waitUntil = Time.time + Time.deltaTime;
				return;
			}
		}
	}

	public static class Time
	{
		/// <summary>
		/// A fixed frame step that the host may set, unlike Unity, where deltaTime is read-only and
		/// changes with each frame.
		/// </summary>
		public static float deltaTime = 0.05f;
		public static float time { get; internal set; }
	}

	public static class Debug
	{
		// the host turns the log on
		public static bool print;
		public static void Log(object message) { if (print) Console.WriteLine(message); }
		/// <summary>
		/// Both DrawLine overloads draw nothing here, while Unity draws the line in the Scene view.
		/// </summary>
		public static void DrawLine(Vector3 start, Vector3 end) {}
		public static void DrawLine(Vector3 start, Vector3 end, Color color) {}
	}

	public static class Application
	{
		public static string persistentDataPath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.DoNotVerify), "FF2");
	}

	public class TextAsset : Object
	{
		public string text { get; internal set; }
	}

	public static class Resources
	{
		// text files of the game's Resources folder, next to the game's assembly
		public static T Load<T>(string path) where T : Object
		{
			string dir = System.IO.Path.Combine(AppContext.BaseDirectory, "Resources");
			string file = System.IO.Path.Combine(dir, path);
			if (System.IO.Directory.Exists(System.IO.Path.GetDirectoryName(file)))
			{
				foreach (string f in System.IO.Directory.GetFiles(System.IO.Path.GetDirectoryName(file), System.IO.Path.GetFileName(path) + ".*"))
				{
					TextAsset asset = new TextAsset { text = System.IO.File.ReadAllText(f) };
					asset.name = System.IO.Path.GetFileName(path);
					// Only text is read: a T other than TextAsset gives null here, unlike Unity,
					// which loads any asset type. With several matching files, the first one
					// listed wins.
					return asset as T;
				}
			}
			return null;
		}
	}
}
