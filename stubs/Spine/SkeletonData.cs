// Stand-in for the Spine runtime (spine-csharp): SkeletonData, Animation, Event, AnimationStateData and Skeleton, as blank placeholders listing skins, animations and events.
using System;
using System.Collections.Generic;

namespace Spine
{
	/// <summary>A named animation: its length in seconds and the events it raises (name, time).</summary>
	public class Animation
	{
		internal readonly string name;
		public float duration;
		internal readonly Event[] events;

		/// <summary>Host-side: an animation of `duration` seconds raising the given events.</summary>
		public Animation(string name, float duration, params Event[] events)
		{
			this.name = name;
			this.duration = duration;
			this.events = (Event[])(events ?? new Event[0]).Clone();
			Array.Sort(this.events, (a, b) => a.time.CompareTo(b.time));
		}
	}

	/// <summary>An event key of an animation; ToString() is the event's name.</summary>
	public class Event
	{
		internal readonly string name;
		internal readonly float time;

		/// <summary>Host-side: the event `name` at `time` seconds into its animation.</summary>
		public Event(string name, float time)
		{
			this.name = name;
			this.time = time;
		}

		public override string ToString()
		{
			return name;
		}
	}

	/// <summary>The data of one skeleton: its skins (always including "default") and animations.</summary>
	public class SkeletonData
	{
		internal readonly List<string> skins = new List<string>();
		internal readonly List<Animation> animations = new List<Animation>();

		internal SkeletonData(string[] skins, Animation[] animations)
		{
			this.skins.Add("default");
			if (skins != null)
				foreach (string s in skins)
					if (!this.skins.Contains(s))
						this.skins.Add(s);
			if (animations != null)
				this.animations.AddRange(animations);
		}

		/// <summary>The animation with that name, or null.</summary>
		public Animation FindAnimation(string animationName)
		{
			foreach (Animation a in animations)
				if (a.name == animationName)
					return a;
			return null;
		}
	}

	public class AnimationStateData
	{
		public SkeletonData skeletonData;

		internal AnimationStateData(SkeletonData skeletonData)
		{
			this.skeletonData = skeletonData;
		}
	}

	/// <summary>
	/// A skeleton instance. With no art, its pose is what it would draw: the skin and, per track, the
	/// animation applied last (and its time); SetSlotsToSetupPose drops the animated slot state.
	/// </summary>
	public class Skeleton
	{
		internal readonly SkeletonData data;
		internal string skin = "default";
		internal readonly Dictionary<int, KeyValuePair<Animation, float>> slotPose = new Dictionary<int, KeyValuePair<Animation, float>>();

		internal Skeleton(SkeletonData data)
		{
			this.data = data;
		}

		/// <summary>Sets the skin by name; an unknown skin throws ArgumentException as Spine does.</summary>
		public void SetSkin(string skinName)
		{
			if (!data.skins.Contains(skinName))
				throw new ArgumentException("Skin not found: " + skinName, "skinName");
			skin = skinName;
		}

		public void SetSlotsToSetupPose()
		{
			slotPose.Clear();
		}
	}
}
