// Stand-in for DOTween (DG.Tweening): the shortcut extensions the game calls (move, scale, rotate, punch, path, fade, kill).
using System;
using UnityEngine;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Core.PathCore;
using DG.Tweening.Plugins.Options;

namespace DG.Tweening
{
	public static class ShortcutExtensions
	{
		// ---- move (world position / local position)

		public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
		{
			return Vector(target, () => target.position, v => target.position = v, endValue, duration, snapping);
		}

		public static Tweener DOMoveX(this Transform target, float endValue, float duration, bool snapping = false)
		{
			return Axis(target, () => target.position.x, x => { Vector3 p = target.position; p.x = x; target.position = p; }, endValue, duration, snapping);
		}

		public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
		{
			return Axis(target, () => target.position.y, y => { Vector3 p = target.position; p.y = y; target.position = p; }, endValue, duration, snapping);
		}

		public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
		{
			return Vector(target, () => target.localPosition, v => target.localPosition = v, endValue, duration, snapping);
		}

		public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
		{
			return Axis(target, () => target.localPosition.y, y => { Vector3 p = target.localPosition; p.y = y; target.localPosition = p; }, endValue, duration, snapping);
		}

		// ---- scale (local scale)

		public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
		{
			return Vector(target, () => target.localScale, v => target.localScale = v, endValue, duration, false);
		}

		public static Tweener DOScale(this Transform target, float endValue, float duration)
		{
			return DOScale(target, new Vector3(endValue, endValue, endValue), duration);
		}

		// ---- rotation (world rotation, as Euler angles)

		public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
		{
			Func<Vector3, Vector3, Vector3> adjust = null;
			if (mode == RotateMode.Fast)
				adjust = (start, end) => new Vector3(
					start.x + ShortestDelta(start.x, end.x),
					start.y + ShortestDelta(start.y, end.y),
					start.z + ShortestDelta(start.z, end.z));
			return TweenManager.Value<Vector3, VectorOptions>(target, () => target.eulerAngles, v => target.eulerAngles = v,
				endValue, duration, Vector3.LerpUnclamped, adjust);
		}

		/// <summary>Rotates by `byValue` (Euler degrees) over the duration, adding each frame's step to the
		/// current rotation, so it blends with other rotation tweens and whole turns are kept.</summary>
		public static Tweener DOBlendableRotateBy(this Transform target, Vector3 byValue, float duration, RotateMode mode = RotateMode.Fast)
		{
			Vector3 applied = Vector3.zero;
			var t = new TweenerCore<Vector3, Vector3, VectorOptions>();
			t.target = target;
			t.duration = duration;
			t.getter = () => applied;
			t.setter = v => {
				Vector3 step = v - applied;
				applied = v;
				target.eulerAngles = target.eulerAngles + step;
			};
			t.startup = tw => {
				tw.startValue = Vector3.zero;
				tw.endValue = byValue;
				if (mode == RotateMode.Fast)
					tw.endValue = new Vector3(ShortestDelta(0f, byValue.x), ShortestDelta(0f, byValue.y), ShortestDelta(0f, byValue.z));
			};
			t.evaluate = (tw, p) => Vector3.LerpUnclamped(tw.startValue, tw.endValue, p);
			TweenManager.Add(t);
			return t;
		}

		// ---- punch: an oscillation around the start value that dies down and ends on it

		public static Tweener DOPunchPosition(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1, bool snapping = false)
		{
			return Punch(target, () => target.localPosition, v => target.localPosition = snapping ? Snap(v) : v, punch, duration, vibrato, elasticity);
		}

		public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1)
		{
			return Punch(target, () => target.localScale, v => target.localScale = v, punch, duration, vibrato, elasticity);
		}

		public static Tweener DOPunchRotation(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1)
		{
			return Punch(target, () => target.localEulerAngles, v => target.localEulerAngles = v, punch, duration, vibrato, elasticity);
		}

		// ---- paths

		public static TweenerCore<Vector3, Path, PathOptions> DOPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null)
		{
			// pathMode and gizmoColor are ignored in this stub; in DOTween gizmoColor sets the
			// colour of the path drawn in the editor's Scene view.
			return PathTween(target, () => target.position, v => target.position = v, path, duration, pathType, resolution);
		}

		public static TweenerCore<Vector3, Path, PathOptions> DOLocalPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null)
		{
			// As in DOPath, pathMode and gizmoColor are ignored here.
			return PathTween(target, () => target.localPosition, v => target.localPosition = v, path, duration, pathType, resolution);
		}

		// ---- kill

		/// <summary>Kills every tween whose target is this component; with complete, each first jumps to its end
		/// and raises OnComplete. Returns how many were killed.</summary>
		public static int DOKill(this Component target, bool complete = false)
		{
			// Only tweens created with this component as their target match in this stub;
			// DOTween's DOKill also kills tweens that were given the component as their id.
			return TweenManager.Kill(target, complete);
		}

		// ---- helpers

		static Tweener Vector(Transform target, DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration, bool snapping)
		{
			return TweenManager.Value<Vector3, VectorOptions>(target, getter, setter, endValue, duration,
				snapping ? (a, b, p) => Snap(Vector3.LerpUnclamped(a, b, p)) : Vector3.LerpUnclamped);
		}

		static Tweener Axis(Transform target, DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration, bool snapping)
		{
			return TweenManager.Value<float, FloatOptions>(target, getter, setter, endValue, duration,
				(a, b, p) => snapping ? (float)Math.Round(Mathf.LerpUnclamped(a, b, p)) : Mathf.LerpUnclamped(a, b, p));
		}

		static Tweener Punch(Transform target, DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 punch, float duration, int vibrato, float elasticity)
		{
			var t = new TweenerCore<Vector3, Vector3, VectorOptions>();
			t.target = target;
			t.duration = duration;
			t.getter = getter;
			t.setter = setter;
			t.endValue = punch;
			t.startup = tw => tw.startValue = tw.getter();
			t.evaluate = (tw, p) => tw.startValue + PunchOffset(tw.endValue, p, vibrato, elasticity);
			TweenManager.Add(t);
			return t;
		}

		/// <summary>
		/// The punch's offset at position p: vibrato + 1 straight swings between turning points; the first
		/// reaches the full punch, each later one is smaller (linearly down to nothing) and points back
		/// (scaled by elasticity: 0 never crosses the start value), the last returns to the start.
		/// </summary>
		static Vector3 PunchOffset(Vector3 punch, float p, int vibrato, float elasticity)
		{
			int swings = Math.Max(1, vibrato) + 1;
			if (p <= 0f || p >= 1f)
				return Vector3.zero;
			float u = p * swings;
			int k = (int)u;
			float f = u - k;
			return Vector3.LerpUnclamped(Turn(punch, k, swings, elasticity), Turn(punch, k + 1, swings, elasticity), f);
		}

		static Vector3 Turn(Vector3 punch, int j, int swings, float elasticity)
		{
			if (j <= 0 || j >= swings)
				return Vector3.zero;
			float size = 1f - (float)(j - 1) / (swings - 1);
			if (j % 2 == 0)
				size *= -elasticity;
			return punch * size;
		}

		static TweenerCore<Vector3, Path, PathOptions> PathTween(Transform target, DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3[] waypoints, float duration, PathType pathType, int resolution)
		{
			var t = new TweenerCore<Vector3, Path, PathOptions>();
			t.target = target;
			t.duration = duration;
			t.getter = getter;
			t.setter = setter;
			t.endValue = new Path(pathType, (Vector3[])waypoints.Clone(), resolution);
			t.startup = tw => tw.endValue.Build(tw.getter());
			t.evaluate = (tw, p) => tw.endValue.GetPoint(p);
			TweenManager.Add(t);
			return t;
		}

		static float ShortestDelta(float from, float to)
		{
			float d = (to - from) % 360f;
			if (d > 180f)
				d -= 360f;
			else if (d < -180f)
				d += 360f;
			return d;
		}

		static Vector3 Snap(Vector3 v)
		{
			return new Vector3((float)Math.Round(v.x), (float)Math.Round(v.y), (float)Math.Round(v.z));
		}
	}

	public static class ShortcutExtensions46
	{
		public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
		{
			return TweenManager.Value<float, FloatOptions>(target, () => target.alpha, a => target.alpha = a, endValue, duration,
				Mathf.LerpUnclamped);
		}
	}
}
