// Stand-in for DOTween (DG.Tweening): DOTween.To and the tween clock (a hidden DontDestroyOnLoad object whose Update advances every tween).
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using UnityEngine;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;

namespace DG.Tweening
{
	public class DOTween
	{
		public static TweenerCore<float, float, FloatOptions> To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
		{
			return TweenManager.Value<float, FloatOptions>(null, getter, setter, endValue, duration, Mathf.LerpUnclamped);
		}

		public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
		{
			return TweenManager.Value<int, NoOptions>(null, getter, setter, endValue, duration,
				(a, b, p) => (int)Math.Round(Mathf.LerpUnclamped(a, b, p)));
		}

		public static TweenerCore<Color, Color, ColorOptions> To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
		{
			return TweenManager.Value<Color, ColorOptions>(null, getter, setter, endValue, duration, Color.LerpUnclamped);
		}
	}
}

namespace DG.Tweening.Core
{
	/// <summary>
	/// The list of live tweens and the clock that runs them. The first tween creates a hidden
	/// DontDestroyOnLoad GameObject "[DOTween]" whose Update advances every tween by Time.deltaTime, in
	/// creation order (tweens created during the pass run in it too). EngineHost.Reset drops every tween.
	/// </summary>
	internal static class TweenManager
	{
		static readonly List<Tween> tweens = new List<Tween>();
		static TweenClock clock;

		static TweenManager()
		{
			EngineHost.OnReset += Clear;
		}

		static void Clear()
		{
			tweens.Clear();
			clock = null;
		}

		internal static void Add(Tween t)
		{
			if (clock == null)
			{
				GameObject go = new GameObject("[DOTween]");
				go.hideFlags = HideFlags.HideAndDontSave;
				UnityEngine.Object.DontDestroyOnLoad(go);
				clock = go.AddComponent<TweenClock>();
			}
			tweens.Add(t);
		}

		/// <summary>
		/// One step of the clock. A tween whose update throws (a callback or a getter/setter of the game)
		/// is killed, the others still run, and the first exception is then rethrown so that it is
		/// reported as the engine reports an exception in Update.
		/// </summary>
		internal static void Update(float dt)
		{
			ExceptionDispatchInfo failure = null;
			for (int i = 0; i < tweens.Count; i++)
			{
				Tween t = tweens[i];
				try
				{
					t.Advance(dt);
				}
				catch (Exception e)
				{
					t.active = false;
					if (failure == null)
						failure = ExceptionDispatchInfo.Capture(e);
				}
			}
			tweens.RemoveAll(t => !t.active);
			if (failure != null)
				failure.Throw();
		}

		/// <summary>Kills the tweens of a target; with complete they first jump to their end and raise OnComplete.</summary>
		internal static int Kill(object target, bool complete)
		{
			int n = 0;
			foreach (Tween t in tweens.ToArray())
			{
				if (!t.active || !ReferenceEquals(t.target, target))
					continue;
				n++;
				if (complete)
					t.Finish();
				else
					t.active = false;
			}
			// The dead tweens leave the list in the clock's pass, so that a kill from a callback during a
			// pass does not shift the tweens still to run in it.
			return n;
		}

		/// <summary>A tween from the current value (read when it starts) to endValue; `adjustEnd(start, end)`, if
		/// given, fixes the end once the start is known (rotation modes).</summary>
		internal static TweenerCore<T, T, TOpt> Value<T, TOpt>(object target, DOGetter<T> getter, DOSetter<T> setter,
			T endValue, float duration, Func<T, T, float, T> lerp, Func<T, T, T> adjustEnd = null) where TOpt : struct
		{
			var t = new TweenerCore<T, T, TOpt>();
			bool fromSet = false;
			t.target = target;
			t.getter = getter;
			t.setter = setter;
			t.endValue = endValue;
			t.duration = duration;
			t.startup = tw => {
				if (!fromSet)
					tw.startValue = tw.getter();
				if (adjustEnd != null)
					tw.endValue = adjustEnd(tw.startValue, tw.endValue);
			};
			t.evaluate = (tw, p) => lerp(tw.startValue, tw.endValue, p);
			t.makeFrom = () => {
				fromSet = true;
				t.startValue = t.endValue;
				t.endValue = t.getter();
				t.setter(t.startValue);
			};
			Add(t);
			return t;
		}
	}

	/// <summary>The hidden component that drives the tween clock.</summary>
	public class TweenClock : MonoBehaviour
	{
		void Update()
		{
			TweenManager.Update(Time.deltaTime);
		}
	}
}
