// Stand-in for the Unity engine's Animator and ParticleSystem: states with a length that may go on to a next state, as a controller asset would; no rendering.
using System.Collections.Generic;

namespace UnityEngine
{
	public struct AnimatorStateInfo
	{
		internal string state;
		public float length;
		public float normalizedTime;
		public bool IsName(string name) { return state == name; }
	}

	public class AnimationClip : Object {}

	public struct AnimatorClipInfo
	{
		public AnimationClip clip;
	}

	public class Animator : Behaviour
	{
		public float speed = 1;
		// the controller: state lengths and the states they go on to (set by the host)
		public Dictionary<string, float> lengths = new Dictionary<string, float>();
		public Dictionary<string, string> next = new Dictionary<string, string>();
		// the controller's states, when the host names them: playing another state does nothing
		public List<string> clips = new List<string>();
		Dictionary<int, string> states = new Dictionary<int, string>();
		Dictionary<int, float> times = new Dictionary<int, float>();
		Dictionary<string, bool> bools = new Dictionary<string, bool>();

		public void Play(string stateName) { Play(stateName, -1, 0); }
		public void Play(string stateName, int layer) { Play(stateName, layer, 0); }

		public void Play(string stateName, int layer, float normalizedTime)
		{
			// -1 gives layer 0 here; Unity picks the first layer that has the state.
			if (layer < 0) layer = 0;
			if (clips.Count > 0 && !clips.Contains(stateName)) return;
			states[layer] = stateName;
			times[layer] = normalizedTime * lengthOf(stateName);
		}

		float lengthOf(string state)
		{
			float l;
			return state != null && lengths.TryGetValue(state, out l) ? l : 1f;
		}

		// the state layer 0 is in, for the host
		public string currentState { get { string s; return states.TryGetValue(0, out s) ? s : null; } }

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer)
		{
			string s;
			states.TryGetValue(layer, out s);
			float t;
			times.TryGetValue(layer, out t);
			float l = lengthOf(s);
			return new AnimatorStateInfo { state = s, length = l, normalizedTime = t / l };
		}

		// the clip of the layer's state, named after the state
		public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layer)
		{
			string s;
			if (!states.TryGetValue(layer, out s)) return new AnimatorClipInfo[0];
			AnimationClip clip = new AnimationClip();
			clip.name = s;
			return new AnimatorClipInfo[] { new AnimatorClipInfo { clip = clip } };
		}

		public void SetBool(string name, bool value) { bools[name] = value; }
		public bool GetBool(string name) { bool b; return bools.TryGetValue(name, out b) && b; }

		internal void step(float dt)
		{
			if (!enabled) return;
			foreach (int layer in new List<int>(states.Keys))
			{
				times[layer] += dt * speed;
				string to;
				if (times[layer] >= lengthOf(states[layer]) && next.TryGetValue(states[layer], out to))
				{
					states[layer] = to;
					times[layer] = 0;
				}
			}
		}
	}

	public class ParticleSystem : Component
	{
		public float duration = 1;
		float time;
		public bool isPlaying { get; private set; }

		public void Play() { isPlaying = true; time = 0; }
		public void Stop() { isPlaying = false; }
		/// <summary>
		/// False right after Stop here; in Unity it stays true while emitted particles live.
		/// </summary>
		public bool IsAlive() { return isPlaying; }

		internal void step(float dt)
		{
			if (!isPlaying) return;
			time += dt;
			if (time >= duration) isPlaying = false;
		}
	}
}

namespace UnityEngine.AI
{
	public class NavMeshAgent : Behaviour {}
}
