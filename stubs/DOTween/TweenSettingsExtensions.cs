// Stand-in for DOTween (DG.Tweening): the tween settings the game calls (SetEase, OnComplete, From).
using UnityEngine;

namespace DG.Tweening
{
	public static class TweenSettingsExtensions
	{
		public static T SetEase<T>(this T t, Ease ease) where T : Tween
		{
			t.easeType = ease;
			t.easeCurve = null;
			return t;
		}

		/// <summary>Eases by a curve: the curve's value at the linear position (0..1) is the eased position.</summary>
		public static T SetEase<T>(this T t, AnimationCurve animCurve) where T : Tween
		{
			t.easeCurve = animCurve;
			return t;
		}

		/// <summary>Called once when the tween reaches its end (not when it is killed without completing).</summary>
		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
		{
			t.onComplete = action;
			return t;
		}

		/// <summary>Turns the tween round: the target jumps at once to the end value it was given and tweens
		/// back to the value it had. Tweens without a single end value (punch, blendable rotation, path) stay as they are.</summary>
		public static T From<T>(this T t) where T : Tweener
		{
			if (t.makeFrom != null && !t.started)
				t.makeFrom();
			return t;
		}
	}
}
