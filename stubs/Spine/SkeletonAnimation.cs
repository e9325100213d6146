// Stand-in for spine-unity (global namespace, early 2016): SkeletonDataAsset, SkeletonRenderer and SkeletonAnimation; plus the Spine.Unity namespace two game files import.
//
// Host side: skeleton data is a blank placeholder that lists skins and animations with their events.
//   SkeletonDataAsset asset = SkeletonDataAsset.Create("loading", new[] { "skin_0", "skin_1" },
//       new Spine.Animation("ruchang", 1.0f, new Spine.Event("wenzi_ruchang", 0.5f)),
//       new Spine.Animation("xunhuan", 2.0f),
//       new Spine.Animation("tuichang", 0.8f));
//   skeletonAnimation.skeletonDataAsset = asset;   // an Inspector field: set it before Awake runs
//                                                  // (scene builders and prefabs), or call Reset() after.
// "default" is always a skin. Setting AnimationName (or the Inspector's initial animation) plays on track 0.
using System.Collections.Generic;
using UnityEngine;

namespace Spine.Unity
{
	/// <summary>Marks the components that animate a skeleton (SkeletonAnimation). The game only imports this namespace.</summary>
	public interface ISkeletonAnimation
	{
	}
}

/// <summary>The asset behind a skeleton: its SkeletonData (skins, animations, events).</summary>
public class SkeletonDataAsset : ScriptableObject
{
	Spine.SkeletonData skeletonData;
	Spine.AnimationStateData stateData;

	/// <summary>Host-side: a skeleton data asset named `name` with these skins (besides "default") and animations.</summary>
	public static SkeletonDataAsset Create(string name, string[] skins, params Spine.Animation[] animations)
	{
		SkeletonDataAsset asset = ScriptableObject.CreateInstance<SkeletonDataAsset>();
		asset.name = name;
		asset.skeletonData = new Spine.SkeletonData(skins, animations);
		asset.stateData = new Spine.AnimationStateData(asset.skeletonData);
		return asset;
	}

	internal Spine.SkeletonData GetSkeletonData()
	{
		return skeletonData;
	}

	internal Spine.AnimationStateData GetAnimationStateData()
	{
		return stateData;
	}
}

/// <summary>Holds the skeleton built from skeletonDataAsset (rebuilt by Awake and Reset). It draws nothing.</summary>
public class SkeletonRenderer : MonoBehaviour
{
	public SkeletonDataAsset skeletonDataAsset;
	[System.NonSerialized]
	public Spine.Skeleton skeleton;

	/// <summary>Rebuilds the skeleton from skeletonDataAsset (none while it is unset).</summary>
	public virtual void Reset()
	{
		if (skeletonDataAsset == null || skeletonDataAsset.GetSkeletonData() == null)
		{
			skeleton = null;
			return;
		}
		skeleton = new Spine.Skeleton(skeletonDataAsset.GetSkeletonData());
	}

	public virtual void Awake()
	{
		Reset();
	}
}

/// <summary>
/// Plays the skeleton's animations: `state` is advanced each Update by Time.deltaTime * timeScale (and
/// the state's own TimeScale), raising Start/Event/Complete/End on the frame clock.
/// </summary>
public class SkeletonAnimation : SkeletonRenderer, Spine.Unity.ISkeletonAnimation
{
	[System.NonSerialized]
	public Spine.AnimationState state;
	public bool loop;
	public float timeScale = 1f;
	/// <summary>The initial animation (an Inspector field in spine-unity), played on track 0 when the state is built.</summary>
	[SerializeField]
	string _animationName;

	/// <summary>The animation on track 0 (null when none); setting it plays that animation there with `loop`.</summary>
	public string AnimationName
	{
		get
		{
			if (state == null)
				return _animationName;
			Spine.TrackEntry entry = state.GetCurrent(0);
			return entry == null ? null : entry.ToString();
		}
		set
		{
			_animationName = value;
			if (state != null && !string.IsNullOrEmpty(value))
				state.SetAnimation(0, value, loop);
		}
	}

	/// <summary>Rebuilds skeleton and state from skeletonDataAsset: handlers added to the old state are dropped.</summary>
	public override void Reset()
	{
		base.Reset();
		if (skeleton == null)
		{
			state = null;
			return;
		}
		state = new Spine.AnimationState(skeletonDataAsset.GetAnimationStateData());
		if (!string.IsNullOrEmpty(_animationName))
			state.SetAnimation(0, _animationName, loop);
	}

	public virtual void Update()
	{
		if (state == null)
			return;
		state.Update(Time.deltaTime * timeScale);
		state.Apply(skeleton);
	}
}
