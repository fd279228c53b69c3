// Stand-in for the DOTween tweening library (DG.Tweening). Not DOTween: a small replacement with only the members
// this project calls. Tweens advance with the Engine's frame loop; the start value is read when the delay ends, the
// end value is set exactly, OnComplete runs after the last loop, and tweens of destroyed objects are dropped.
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening.Core
{
	public delegate void TweenCallback ();
}

namespace DG.Tweening
{
	public enum LogBehaviour { ErrorsOnly }

	public enum Ease { Linear, OutQuad, OutBounce, OutElastic }

	public enum LoopType { Restart, Yoyo }

	public static class DOTween
	{
		internal static List<Tween> tweens = new List<Tween> ();

		/// <summary>
		/// In this stub Init does nothing and ignores its arguments, whereas DOTween's Init sets up
		/// the library with these settings.
		/// </summary>
		public static void Init (bool? recycleAllByDefault = null, bool? useSafeMode = null, LogBehaviour? logBehaviour = null)
		{
		}

		internal static void Step (float dt)
		{
			foreach (Tween t in tweens.ToList ()) {
				if (t.Advance (dt)) {
					tweens.Remove (t);
				}
			}
		}
	}

	public class Tween
	{
		readonly GameObject owner;
		readonly Func<Vector3> get;
		readonly Action<Vector3> set;
		readonly float duration;
		Vector3 from, to;
		float delay, elapsed;
		bool relative, started;
		Ease ease = Ease.OutQuad;
		int loops = 1;
		LoopType loopType;
		TweenCallback onComplete;

		internal Tween (GameObject owner, Func<Vector3> get, Action<Vector3> set, Vector3 to, float duration)
		{
			this.owner = owner;
			this.get = get;
			this.set = set;
			this.to = to;
			this.duration = duration;
			DOTween.tweens.Add (this);
		}

		public Tween SetRelative ()
		{
			relative = true;
			return this;
		}

		public Tween SetEase (Ease ease)
		{
			this.ease = ease;
			return this;
		}

		public Tween SetDelay (float delay)
		{
			this.delay = delay;
			return this;
		}

		public Tween SetLoops (int loops, LoopType loopType)
		{
			// Here a count of -1 is taken as a number, so the tween ends on its first frame after
			// the delay, unlike DOTween, where -1 loops forever.
			this.loops = loops;
			this.loopType = loopType;
			return this;
		}

		public Tween OnComplete (TweenCallback action)
		{
			onComplete = action;
			return this;
		}

		/// <summary>Moves the tween on by dt; true once it has ended or its object is gone.</summary>
		internal bool Advance (float dt)
		{
			if (owner == null) {
				return true;
			}
			elapsed += dt;
			if (elapsed < delay) {
				return false;
			}
			if (!started) {
				started = true;
				from = get ();
				if (relative) {
					to = from + to;
				}
			}
			float t = elapsed - delay;
			bool yoyo = loopType == LoopType.Yoyo;
			if (t >= duration * loops) {
				set (yoyo && loops % 2 == 0 ? from : to);
				onComplete?.Invoke ();
				return true;
			}
			int loop = (int)(t / duration);
			float k = t / duration - loop;
			set (from + (to - from) * Eased (yoyo && loop % 2 == 1 ? 1 - k : k));
			return false;
		}

		float Eased (float k)
		{
			switch (ease) {
			case Ease.Linear:
				return k;
			case Ease.OutBounce:
				float n = 7.5625f, d = 2.75f;
				if (k < 1 / d) {
					return n * k * k;
				} else if (k < 2 / d) {
					return n * (k -= 1.5f / d) * k + 0.75f;
				} else if (k < 2.5f / d) {
					return n * (k -= 2.25f / d) * k + 0.9375f;
				}
				return n * (k -= 2.625f / d) * k + 0.984375f;
			case Ease.OutElastic:
				return k == 0 || k == 1 ? k : (float)(Math.Pow (2, -10 * k) * Math.Sin ((k * 10 - 0.75) * 2 * Math.PI / 3) + 1);
			default:
				return k * (2 - k);
			}
		}
	}

	public static class ShortcutExtensions
	{
		static Vector3 X (float v) => new Vector3 (v, 0, 0);

		public static Tween DOMove (this Transform t, Vector3 to, float duration) => new Tween (t.gameObject, () => t.position, v => t.position = v, to, duration);
		public static Tween DOMoveX (this Transform t, float to, float duration) => new Tween (t.gameObject, () => X (t.position.x), v => t.position = new Vector3 (v.x, t.position.y, t.position.z), X (to), duration);
		public static Tween DOMoveY (this Transform t, float to, float duration) => new Tween (t.gameObject, () => X (t.position.y), v => t.position = new Vector3 (t.position.x, v.x, t.position.z), X (to), duration);
		public static Tween DOScaleX (this Transform t, float to, float duration) => new Tween (t.gameObject, () => X (t.localScale.x), v => t.localScale = new Vector3 (v.x, t.localScale.y, t.localScale.z), X (to), duration);
		public static Tween DOScaleY (this Transform t, float to, float duration) => new Tween (t.gameObject, () => X (t.localScale.y), v => t.localScale = new Vector3 (t.localScale.x, v.x, t.localScale.z), X (to), duration);
		public static Tween DOFade (this Material m, float to, float duration) => new Tween (m.owner, () => X (m.color.a), v => m.color.a = v.x, X (to), duration);
		public static Tween DOFade (this SpriteRenderer s, float to, float duration) => new Tween (s.gameObject, () => X (s.color.a), v => s.color.a = v.x, X (to), duration);
	}
}
