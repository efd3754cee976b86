// Stand-in for DOTween (the tweening library): transform tweens that move their value frame by frame over their duration.
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;

namespace DG.Tweening
{
	public enum Ease { Linear, InSine, OutQuad }
	public enum RotateMode { Fast, FastBeyond360 }

	public class Tween
	{
		internal Component target;
		internal float duration, elapsed;
		internal Ease ease = Ease.OutQuad;
		internal int loops = 1;
		internal Action<float> apply;

		internal static float eval(Ease ease, float t)
		{
			switch (ease)
			{
				case Ease.Linear: return t;
				case Ease.InSine: return 1 - Mathf.Cos(t * Mathf.PI / 2);
				default: return t * (2 - t);
			}
		}

		// false when finished
		internal bool update(float dt)
		{
			elapsed += dt;
			float t = duration <= 0 ? 1 : Mathf.Clamp01(elapsed / duration);
			apply(eval(ease, t));
			if (t < 1) return true;
			if (loops == -1 || --loops > 0) { elapsed = 0; return true; }
			return false;
		}
	}

	public class Tweener : Tween {}

	public static class DOTween
	{
		static List<Tween> tweens = new List<Tween>();

		internal static T add<T>(T tween) where T : Tween
		{
			tweens.Add(tween);
			return tween;
		}

		internal static void clear() { tweens.Clear(); }

		internal static void step(float dt)
		{
			foreach (Tween t in tweens.ToArray())
			{
				if (!t.target || !t.update(dt)) tweens.Remove(t);
			}
		}

		internal static void kill(Component target, bool complete)
		{
			foreach (Tween t in tweens.ToArray())
			{
				if (t.target != target) continue;
				if (complete) t.apply(1);
				tweens.Remove(t);
			}
		}
	}

	public static class TweenSettingsExtensions
	{
		public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
		public static T SetLoops<T>(this T t, int loops) where T : Tween { t.loops = loops; return t; }
	}

	public static class ShortcutExtensions
	{
		static TweenerCore<Vector3, Vector3, VectorOptions> vectorTween(Transform target, float duration, Action<float> apply)
		{
			TweenerCore<Vector3, Vector3, VectorOptions> t = new TweenerCore<Vector3, Vector3, VectorOptions>();
			t.target = target;
			t.duration = duration;
			t.apply = apply;
			return DOTween.add(t);
		}

		public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, Vector3 endValue, float duration)
		{
			Vector3 from = target.localScale;
			return vectorTween(target, duration, k => target.localScale = Vector3.LerpUnclamped(from, endValue, k));
		}

		public static TweenerCore<Vector3, Vector3, VectorOptions> DOScaleX(this Transform target, float endValue, float duration)
		{
			float from = target.localScale.x;
			return vectorTween(target, duration, k =>
			{
				Vector3 s = target.localScale;
				s.x = from + (endValue - from) * k;
				target.localScale = s;
			});
		}

		// FastBeyond360 turns through the whole difference of the angles, past 360
		public static TweenerCore<Quaternion, Vector3, QuaternionOptions> DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
		{
			Vector3 from = target.localRotation.eulerAngles;
			TweenerCore<Quaternion, Vector3, QuaternionOptions> t = new TweenerCore<Quaternion, Vector3, QuaternionOptions>();
			t.target = target;
			t.duration = duration;
			// The mode is ignored here and the Euler angles are lerped per axis, so going from 350
			// to 10 degrees turns 340 degrees back through 180 even with Fast, unlike DOTween,
			// where Fast takes the shortest way of 20 degrees.
			t.apply = k => target.localRotation = Quaternion.Euler(Vector3.LerpUnclamped(from, endValue, k));
			return DOTween.add(t);
		}

		public static int DOKill(this Component target, bool complete = false)
		{
			DOTween.kill(target, complete);
			// Always 0 here, unlike DOTween, which returns the number of tweens it killed.
			return 0;
		}
	}
}

namespace DG.Tweening.Core
{
	public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct {}
}

namespace DG.Tweening.Plugins.Options
{
	public struct VectorOptions {}
	public struct QuaternionOptions {}
}
