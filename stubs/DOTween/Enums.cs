// Stand-in for DOTween (DG.Tweening): the Ease, PathType, PathMode and RotateMode enums, and the ease curves.
using System;

namespace DG.Tweening
{
	/// <summary>The ease curves the game names, plus OutQuad, the default of every tween.</summary>
	public enum Ease
	{
		Linear,
		InSine,
		OutSine,
		InQuad,
		OutQuad,
		OutCubic,
		InQuart,
		OutQuint,
		InOutQuint,
		InExpo,
		InOutExpo,
		InCirc,
		OutCirc,
		InBack,
		InOutBack,
		InOutElastic
	}

	/// <summary>How DOPath joins its waypoints: straight lines, or a Catmull-Rom curve through them.</summary>
	public enum PathType
	{
		Linear,
		CatmullRom
	}

	/// <summary>How a path tween may orient its target; the game only uses Full3D (no orientation).</summary>
	public enum PathMode
	{
		Full3D
	}

	/// <summary>Fast: each Euler axis takes the shortest way (at most 180 degrees). FastBeyond360: the value is
	/// used as given, so whole turns are kept.</summary>
	public enum RotateMode
	{
		Fast,
		FastBeyond360
	}

	internal static class EaseCurves
	{
		const float HalfPi = (float)(Math.PI / 2);
		const float Back = 1.70158f;
		const float BackInOut = Back * 1.525f;
		const float ElasticPeriod = (float)(2 * Math.PI / 4.5);

		/// <summary>Eased position (0 at the start, 1 at the end; Back/Elastic overshoot) for a linear position t in 0..1.</summary>
		internal static float Evaluate(Ease ease, float t)
		{
			switch (ease)
			{
				case Ease.Linear:
					return t;
				case Ease.InSine:
					return 1f - (float)Math.Cos(t * HalfPi);
				case Ease.OutSine:
					return (float)Math.Sin(t * HalfPi);
				case Ease.InQuad:
					return t * t;
				case Ease.OutQuad:
					return t * (2f - t);
				case Ease.OutCubic:
					return 1f - Pow(1f - t, 3);
				case Ease.InQuart:
					return Pow(t, 4);
				case Ease.OutQuint:
					return 1f - Pow(1f - t, 5);
				case Ease.InOutQuint:
					return t < 0.5f ? 16f * Pow(t, 5) : 1f - Pow(-2f * t + 2f, 5) / 2f;
				case Ease.InExpo:
					return t <= 0f ? 0f : (float)Math.Pow(2, 10 * t - 10);
				case Ease.InOutExpo:
					if (t <= 0f) return 0f;
					if (t >= 1f) return 1f;
					return t < 0.5f ? (float)Math.Pow(2, 20 * t - 10) / 2f : (2f - (float)Math.Pow(2, -20 * t + 10)) / 2f;
				case Ease.InCirc:
					return 1f - (float)Math.Sqrt(Math.Max(0f, 1f - t * t));
				case Ease.OutCirc:
					return (float)Math.Sqrt(Math.Max(0f, 1f - (t - 1f) * (t - 1f)));
				case Ease.InBack:
					return (Back + 1f) * t * t * t - Back * t * t;
				case Ease.InOutBack:
					if (t < 0.5f)
						return (2f * t) * (2f * t) * ((BackInOut + 1f) * 2f * t - BackInOut) / 2f;
					return ((2f * t - 2f) * (2f * t - 2f) * ((BackInOut + 1f) * (2f * t - 2f) + BackInOut) + 2f) / 2f;
				case Ease.InOutElastic:
					if (t <= 0f) return 0f;
					if (t >= 1f) return 1f;
					if (t < 0.5f)
						return -(float)(Math.Pow(2, 20 * t - 10) * Math.Sin((20 * t - 11.125f) * ElasticPeriod)) / 2f;
					return (float)(Math.Pow(2, -20 * t + 10) * Math.Sin((20 * t - 11.125f) * ElasticPeriod)) / 2f + 1f;
			}
			throw new ArgumentOutOfRangeException("ease", ease, "Ease not supported by the stand-in");
		}

		static float Pow(float x, int n)
		{
			float r = 1f;
			for (int i = 0; i < n; i++)
				r *= x;
			return r;
		}
	}
}
