// Stand-in for DOTween (DG.Tweening): Tween, Tweener, TweenerCore, the getter/setter/callback delegates and the plug-in option types.
using System;
using UnityEngine;
using DG.Tweening.Core;

namespace DG.Tweening
{
	public delegate void TweenCallback();

	/// <summary>
	/// One running tween. It reads its start value on its first update (or at From()), then on each frame
	/// of the tween clock sets the value for the eased position elapsed/duration; at the end it sets the
	/// end value and raises OnComplete once. A tween whose target (a Unity object) is destroyed is
	/// dropped without callbacks.
	/// </summary>
	public abstract class Tween
	{
		internal object target;
		internal float duration;
		// Seconds run, summed in double; the end counts as reached within Epsilon, so that a tween of
		// n/40 s ends on its n-th frame of 1/40 s whatever the float rounding of the two.
		internal double elapsed;
		internal const double Epsilon = 1e-5;
		internal Ease easeType = Ease.OutQuad;
		internal AnimationCurve easeCurve;
		internal TweenCallback onComplete;
		internal bool started;
		internal bool active = true;

		internal abstract void Startup();
		internal abstract void Apply(float easedPosition);

		internal float EasedPosition(float linear)
		{
			if (easeCurve != null)
				return easeCurve.Evaluate(linear);
			if (linear >= 1f)
				return 1f;
			return EaseCurves.Evaluate(easeType, linear);
		}

		internal bool TargetDestroyed()
		{
			UnityEngine.Object unityTarget = target as UnityEngine.Object;
			return target != null && unityTarget == null;
		}

		/// <summary>Advances by dt seconds.</summary>
		internal void Advance(float dt)
		{
			if (!active)
				return;
			if (TargetDestroyed())
			{
				active = false;
				return;
			}
			if (!started)
			{
				started = true;
				Startup();
			}
			elapsed += dt;
			if (elapsed < duration - Epsilon)
				Apply(EasedPosition((float)(elapsed / duration)));
			else
				Finish();
		}

		/// <summary>Sets the end value and raises OnComplete (the tween is already dead when it runs).</summary>
		internal void Finish()
		{
			if (!started)
			{
				started = true;
				Startup();
			}
			elapsed = duration;
			active = false;
			Apply(EasedPosition(1f));
			if (onComplete != null)
				onComplete();
		}
	}

	public abstract class Tweener : Tween
	{
		/// <summary>From(): the given end value becomes the start (applied at once) and the current value the end.
		/// Null for tweens that have no single end value (punch, blendable rotation).</summary>
		internal Action makeFrom;
	}
}

namespace DG.Tweening.Core
{
	public delegate T DOGetter<out T>();
	public delegate void DOSetter<in T>(T pNewValue);

	/// <summary>
	/// A tween of a T1 value through a getter and a setter, with start/end values of type T2 (the same as
	/// T1, except a path tween whose T2 is the Path it follows).
	/// </summary>
	public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct
	{
		internal DOGetter<T1> getter;
		internal DOSetter<T1> setter;
		internal T2 startValue;
		internal T2 endValue;
		/// <summary>Reads the start value (skipped for the value when From() already set it).</summary>
		internal Action<TweenerCore<T1, T2, TPlugOptions>> startup;
		/// <summary>The value at an eased position.</summary>
		internal Func<TweenerCore<T1, T2, TPlugOptions>, float, T1> evaluate;

		internal override void Startup()
		{
			startup(this);
		}

		internal override void Apply(float easedPosition)
		{
			setter(evaluate(this, easedPosition));
		}
	}
}

namespace DG.Tweening.Plugins.Options
{
	public struct FloatOptions
	{
	}

	/// <summary>A colour tween has no settings the game uses.</summary>
	public struct ColorOptions
	{
	}

	/// <summary>A path tween has no settings the game uses beyond its PathType (kept in the Path).</summary>
	public struct PathOptions
	{
	}

	internal struct VectorOptions
	{
	}

	internal struct NoOptions
	{
	}
}
