// Stand-in for the Spine runtime (spine-csharp): AnimationState and TrackEntry, playing placeholder animations on the frame clock.
using System;
using System.Collections.Generic;

namespace Spine
{
	/// <summary>One animation on a track (current or queued). ToString() is the animation's name.</summary>
	public class TrackEntry
	{
		internal readonly Animation animation;
		internal readonly bool loop;
		internal float delay;
		// Track time in seconds, summed in double so that n frames of 1/40 s reach n/40 exactly enough.
		internal double time;
		internal double lastTime;
		internal TrackEntry next;
		internal bool ended;
		internal int pass;

		internal TrackEntry(Animation animation, bool loop)
		{
			this.animation = animation;
			this.loop = loop;
		}

		public override string ToString()
		{
			return animation.name;
		}
	}

	/// <summary>
	/// Plays animations on numbered tracks and raises, as Spine does:
	/// Start when an entry becomes current; Event for each event key the track time passes (every loop);
	/// Complete(loopCount) each time a looping entry ends a loop, and once (loopCount 1) when a
	/// non-looping one reaches its end; End when an entry is replaced (SetAnimation, or a queued
	/// AddAnimation entry taking over) and when a non-looping entry reaches its end with nothing queued,
	/// after which the track is empty. During End, GetCurrent(track) still returns the ending entry.
	/// An entry raises End at most once, so an End handler may set a new animation on its own track.
	/// </summary>
	public class AnimationState
	{
		public delegate void StartEndDelegate(AnimationState state, int trackIndex);
		public delegate void EventDelegate(AnimationState state, int trackIndex, Spine.Event e);
		public delegate void CompleteDelegate(AnimationState state, int trackIndex, int loopCount);

		public event StartEndDelegate Start;
		public event StartEndDelegate End;
		public event EventDelegate Event;
		public event CompleteDelegate Complete;

		// Track time before the first update (so an event at time 0 is passed by it).
		const double BeforeStart = -1e-3;
		// A time counts as reached within Epsilon, so that a key at n/40 s is reached on the n-th frame of
		// 1/40 s whatever the float rounding of the two.
		const double Epsilon = 1e-5;

		readonly AnimationStateData data;
		readonly List<TrackEntry> tracks = new List<TrackEntry>();
		float timeScale = 1f;
		int pass;

		public AnimationState(AnimationStateData data)
		{
			this.data = data;
		}

		public AnimationStateData Data
		{
			get { return data; }
		}

		public float TimeScale
		{
			get { return timeScale; }
			set { timeScale = value; }
		}

		public TrackEntry GetCurrent(int trackIndex)
		{
			return trackIndex >= 0 && trackIndex < tracks.Count ? tracks[trackIndex] : null;
		}

		/// <summary>Plays the animation on the track at once, dropping what was queued there.</summary>
		public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
		{
			TrackEntry entry = new TrackEntry(Find(animationName), loop);
			SetCurrent(trackIndex, entry);
			return entry;
		}

		/// <summary>Queues the animation after the track's last entry; with delay &lt;= 0 it starts when that entry has
		/// played its length (plus delay), else `delay` seconds after that entry starts. On an empty track it plays at once.</summary>
		public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
		{
			TrackEntry entry = new TrackEntry(Find(animationName), loop);
			TrackEntry last = GetCurrent(trackIndex);
			if (last == null)
			{
				SetCurrent(trackIndex, entry);
				return entry;
			}
			while (last.next != null)
				last = last.next;
			if (delay <= 0f)
				delay += last.animation.duration;
			entry.delay = delay;
			last.next = entry;
			return entry;
		}

		Animation Find(string animationName)
		{
			Animation animation = data.skeletonData.FindAnimation(animationName);
			if (animation == null)
				throw new ArgumentException("Animation not found: " + animationName, "animationName");
			return animation;
		}

		void SetCurrent(int index, TrackEntry entry)
		{
			while (tracks.Count <= index)
				tracks.Add(null);
			// End the entry being replaced; if an End handler set another one on this track, that one is
			// replaced too.
			for (TrackEntry cur = tracks[index]; cur != null && !cur.ended; cur = tracks[index])
			{
				cur.next = null;
				EndEntry(index, cur);
			}
			tracks[index] = entry;
			entry.time = 0f;
			entry.lastTime = BeforeStart;
			entry.pass = pass;
			if (Start != null)
				Start(this, index);
		}

		void EndEntry(int index, TrackEntry entry)
		{
			entry.ended = true;
			if (End != null)
				End(this, index);
		}

		/// <summary>Advances every track by delta * TimeScale seconds and raises the events it passes. Entries set
		/// during this call start advancing on the next one.</summary>
		internal void Update(float delta)
		{
			pass++;
			delta *= timeScale;
			for (int i = 0; i < tracks.Count; i++)
			{
				TrackEntry cur = tracks[i];
				if (cur == null || cur.pass == pass)
					continue;
				cur.time += delta;
				if (!Play(i, cur))
					continue;
				TrackEntry next = cur.next;
				if (next != null)
				{
					if (cur.time + Epsilon >= next.delay)
					{
						double over = cur.time - next.delay;
						SetCurrent(i, next);
						next.time = over;
					}
				}
				else if (!cur.loop && cur.time + Epsilon >= cur.animation.duration)
				{
					EndEntry(i, cur);
					if (tracks[i] == cur)
						tracks[i] = null;
				}
			}
		}

		/// <summary>Raises Event and Complete for the window (lastTime, time] (both + Epsilon); false once a handler replaced the entry.</summary>
		bool Play(int index, TrackEntry e)
		{
			double from = e.lastTime + Epsilon;
			double to = e.time + Epsilon;
			e.lastTime = e.time;
			float dur = e.animation.duration;
			if (!e.loop || dur <= 0f)
			{
				if (!Events(index, e, from, Math.Min(to, dur), 0f))
					return false;
				if (from < dur && to >= dur)
				{
					if (Complete != null)
						Complete(this, index, 1);
					if (tracks[index] != e || e.ended)
						return false;
				}
				return true;
			}
			int first = Math.Max(0, (int)Math.Floor(from / dur));
			int last = (int)Math.Floor(to / dur);
			for (int k = first; k <= last; k++)
			{
				if (!Events(index, e, from, to, k * (double)dur))
					return false;
				double loopEnd = (k + 1) * (double)dur;
				if (from < loopEnd && loopEnd <= to)
				{
					if (Complete != null)
						Complete(this, index, k + 1);
					if (tracks[index] != e || e.ended)
						return false;
				}
			}
			return true;
		}

		bool Events(int index, TrackEntry e, double from, double to, double offset)
		{
			foreach (Spine.Event ev in e.animation.events)
			{
				double at = offset + ev.time;
				if (at <= from || at > to)
					continue;
				if (Event != null)
					Event(this, index, ev);
				if (tracks[index] != e || e.ended)
					return false;
			}
			return true;
		}

		/// <summary>Poses the skeleton: per track, the current animation and its time.</summary>
		internal void Apply(Skeleton skeleton)
		{
			for (int i = 0; i < tracks.Count; i++)
			{
				TrackEntry e = tracks[i];
				if (e == null)
					continue;
				float dur = e.animation.duration;
				float t = (float)(e.loop && dur > 0f ? e.time % dur : Math.Min(e.time, dur));
				skeleton.slotPose[i] = new KeyValuePair<Animation, float>(e.animation, t);
			}
		}
	}
}
