// Small building helpers for the level scene and its prefabs: what the Unity editor does when a
// scene or prefab is authored (objects, components, colliders, clips, skeleton placeholders).
using System.Collections.Generic;
using UnityEngine;

namespace Host.Prefabs
{
    /// <summary>One animation of a skeleton placeholder: name, length and (event, time) pairs.</summary>
    public class SkelAnim
    {
        public string Name;
        public float Duration;
        public List<KeyValuePair<string, float>> Events = new List<KeyValuePair<string, float>>();
        public SkelAnim(string name, float duration) { Name = name; Duration = duration; }
        public SkelAnim Ev(string ev, float time) { Events.Add(new KeyValuePair<string, float>(ev, time)); return this; }
    }

    public static class LevelKit
    {
        public static SkelAnim A(string name, float duration) { return new SkelAnim(name, duration); }

        /// <summary>A new prefab root (an asset: no messages, survives scene loads).</summary>
        public static GameObject Prefab(string name)
        {
            return EngineHost.NewPrefab(name);
        }

        /// <summary>A popup canvas prefab root (RectTransform + Canvas), filled by the caller.</summary>
        public static GameObject CanvasPrefab(string name)
        {
            return EngineHost.AsPrefab(Kit.Canvas(name));
        }

        /// <summary>A legacy Animation with named clips of the given lengths (seconds).</summary>
        public static Animation Clips(GameObject go, params KeyValuePair<string, float>[] clips)
        {
            var anim = go.AddComponent<Animation>();
            foreach (var c in clips)
            {
                anim.AddClip(new AnimationClip(c.Key, c.Value), c.Key);
            }
            return anim;
        }

        static KeyValuePair<string, float> C(string n, float l) { return new KeyValuePair<string, float>(n, l); }

        /// <summary>The clip set every board piece's "Item" child carries (the names ItemManager plays).</summary>
        public static KeyValuePair<string, float>[] TileClips()
        {
            var l = new List<KeyValuePair<string, float>>
            {
                C("ClickStart", 0.2f), C("ItemClicked", 0.6f), C("ClickEnd", 0.15f),
                C("HintStart", 0.3f), C("HintLoop", 0.8f), C("HintEnd", 0.3f),
                C("NewItemDrop", 0.4f), C("Punch1", 0.3f), C("Punch2", 0.3f),
                C("Droping", 0.3f), C("DropingL", 0.3f), C("DropingR", 0.3f), C("DropingS", 0.3f),
                C("ExplosionWave1", 0.4f), C("ExplosionWave2", 0.4f), C("ExplosionWave3", 0.4f),
                C("FiveMarchDance", 0.5f), C("ItemIdle", 0.5f),
            };
            for (int i = 1; i <= 9; i++) l.Add(C("Drop" + i, 0.3f + 0.05f * i));
            return l.ToArray();
        }

        /// <summary>A Spine placeholder on go (SkeletonAnimation + MeshRenderer) listing these animations.</summary>
        public static SkeletonAnimation Skel(GameObject go, string dataName, string startAnim, bool loop, params SkelAnim[] anims)
        {
            return Skel(go, dataName, null, startAnim, loop, anims);
        }

        public static SkeletonAnimation Skel(GameObject go, string dataName, string[] skins, string startAnim, bool loop, params SkelAnim[] anims)
        {
            return Kit.Skel(go, SkelData(dataName, skins, anims), startAnim, loop);
        }

        public static SkeletonDataAsset SkelData(string dataName, string[] skins, params SkelAnim[] anims)
        {
            var list = new List<Spine.Animation>();
            var seen = new HashSet<string>();
            foreach (var a in anims)
            {
                if (!seen.Add(a.Name)) continue;
                var evs = new List<object>();
                foreach (var e in a.Events) { evs.Add(e.Key); evs.Add(e.Value); }
                list.Add(Assets.Anim(a.Name, a.Duration, evs.ToArray()));
            }
            return Assets.Skeleton(dataName, skins, list.ToArray());
        }
    }
}
