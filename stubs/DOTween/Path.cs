// Stand-in for DOTween (DG.Tweening.Plugins.Core.PathCore): the Path a DOPath/DOLocalPath tween follows.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening.Plugins.Core.PathCore
{
	/// <summary>
	/// A path through waypoints (the target's position when the tween starts, then the given points),
	/// straight or Catmull-Rom, sampled `resolution` times per segment. A position along it is found by
	/// distance, so the target moves at an even speed before easing.
	/// </summary>
	public class Path
	{
		internal readonly PathType type;
		internal readonly Vector3[] wps;
		internal readonly int resolution;
		Vector3[] samples;
		float[] lengths;

		internal Path(PathType type, Vector3[] waypoints, int resolution)
		{
			this.type = type;
			this.wps = waypoints;
			this.resolution = resolution < 1 ? 1 : resolution;
		}

		/// <summary>Builds the samples from `start` followed by the waypoints.</summary>
		internal void Build(Vector3 start)
		{
			// A waypoint on the point before it (the game often repeats the start) adds nothing.
			List<Vector3> points = new List<Vector3>();
			points.Add(start);
			foreach (Vector3 w in wps)
				if (Vector3.Distance(points[points.Count - 1], w) > 0f)
					points.Add(w);
			List<Vector3> s = new List<Vector3>();
			s.Add(points[0]);
			for (int i = 0; i < points.Count - 1; i++)
			{
				if (type == PathType.Linear)
				{
					s.Add(points[i + 1]);
					continue;
				}
				Vector3 p0 = points[i == 0 ? 0 : i - 1];
				Vector3 p1 = points[i];
				Vector3 p2 = points[i + 1];
				Vector3 p3 = points[i + 2 < points.Count ? i + 2 : points.Count - 1];
				for (int k = 1; k <= resolution; k++)
					s.Add(CatmullRom(p0, p1, p2, p3, (float)k / resolution));
			}
			samples = s.ToArray();
			lengths = new float[samples.Length];
			for (int i = 1; i < samples.Length; i++)
				lengths[i] = lengths[i - 1] + Vector3.Distance(samples[i - 1], samples[i]);
		}

		/// <summary>The point at a fraction of the path's length (eased positions outside 0..1 extend the end segments).</summary>
		internal Vector3 GetPoint(float perc)
		{
			if (samples.Length == 1)
				return samples[0];
			float total = lengths[lengths.Length - 1];
			if (total <= 0f)
				return perc < 1f ? samples[0] : samples[samples.Length - 1];
			float d = perc * total;
			int i = 1;
			while (i < samples.Length - 1 && lengths[i] < d)
				i++;
			float seg = lengths[i] - lengths[i - 1];
			float f = seg > 0f ? (d - lengths[i - 1]) / seg : 1f;
			return Vector3.LerpUnclamped(samples[i - 1], samples[i], f);
		}

		static Vector3 CatmullRom(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t)
		{
			float t2 = t * t;
			float t3 = t2 * t;
			return new Vector3(
				Cr(p0.x, p1.x, p2.x, p3.x, t, t2, t3),
				Cr(p0.y, p1.y, p2.y, p3.y, t, t2, t3),
				Cr(p0.z, p1.z, p2.z, p3.z, t, t2, t3));
		}

		static float Cr(float a, float b, float c, float d, float t, float t2, float t3)
		{
			return 0.5f * (2f * b + (c - a) * t + (2f * a - 5f * b + 4f * c - d) * t2 + (3f * b - a - 3f * c + d) * t3);
		}
	}
}
