// Small building helpers for the level scene and its prefabs: what the Unity editor does when a
// scene or prefab is authored (objects, components, colliders, clips, skeleton placeholders).
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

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

        /// <summary>A child object under parent (a prefab child is itself part of the asset).</summary>
        public static GameObject Child(GameObject parent, string name)
        {
            var go = new GameObject(name);
            if (parent != null) go.transform.SetParent(parent.transform, false);
            return go;
        }

        public static GameObject Child(GameObject parent, string name, float x, float y)
        {
            var go = Child(parent, name);
            go.transform.localPosition = new Vector3(x, y, 0);
            return go;
        }

        /// <summary>A UI child with a RectTransform and an Image (raycast target).</summary>
        public static GameObject UI(GameObject parent, string name, float x = 0, float y = 0)
        {
            var go = Child(parent, name);
            if (go.GetComponent<RectTransform>() == null) go.AddComponent<RectTransform>();
            go.transform.localPosition = new Vector3(x, y, 0);
            go.AddComponent<Image>();
            return go;
        }

        /// <summary>A UI child carrying a Text.</summary>
        public static Text Label(GameObject parent, string name, string text, float x = 0, float y = 0)
        {
            var go = Child(parent, name);
            if (go.GetComponent<RectTransform>() == null) go.AddComponent<RectTransform>();
            go.transform.localPosition = new Vector3(x, y, 0);
            var t = go.AddComponent<Text>();
            t.text = text;
            return t;
        }

        /// <summary>A world-space TextMesh child (with its MeshRenderer).</summary>
        public static TextMesh Mesh(GameObject parent, string name, string text)
        {
            var go = Child(parent, name);
            go.AddComponent<MeshRenderer>();
            var t = go.AddComponent<TextMesh>();
            t.text = text;
            return t;
        }

        /// <summary>A popup canvas root: Canvas on the root, the usual Scaler/Scaler shape below.</summary>
        public static GameObject Canvas(string name, bool prefab)
        {
            var root = prefab ? Prefab(name) : new GameObject(name);
            if (root.GetComponent<RectTransform>() == null) root.AddComponent<RectTransform>();
            root.AddComponent<Canvas>();
            return root;
        }

        public static BoxCollider Box(GameObject go, float w, float h)
        {
            var c = go.AddComponent<BoxCollider>();
            c.center = Vector3.zero;
            c.size = new Vector3(w, h, 10);
            return c;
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
            if (go.GetComponent<MeshRenderer>() == null) go.AddComponent<MeshRenderer>();
            var sa = go.AddComponent<SkeletonAnimation>();
            sa.skeletonDataAsset = SkelData(dataName, skins, anims);
            if (startAnim != null)
            {
                sa.AnimationName = startAnim;
                sa.loop = loop;
            }
            return sa;
        }

        public static SkeletonDataAsset SkelData(string dataName, string[] skins, params SkelAnim[] anims)
        {
            var list = new List<Spine.Animation>();
            var seen = new HashSet<string>();
            foreach (var a in anims)
            {
                if (!seen.Add(a.Name)) continue;
                list.Add(SpineBridge.MakeAnimation(a));
            }
            return SpineBridge.MakeData(dataName, skins, list);
        }

        public static Sprite Sprite(string name)
        {
            return SpriteBridge.Make(name);
        }

        public static Sprite[] Sprites(string prefix, int n)
        {
            var r = new Sprite[n];
            for (int i = 0; i < n; i++) r[i] = Sprite(prefix + i);
            return r;
        }

        public static SpriteRenderer SpriteR(GameObject go, string sprite)
        {
            var r = go.AddComponent<SpriteRenderer>();
            r.sprite = Sprite(sprite);
            return r;
        }
    }

    /// <summary>Makes the skeleton placeholders from the Spine stand-in's host-side constructors.</summary>
    static class SpineBridge
    {
        public static Spine.Animation MakeAnimation(SkelAnim a)
        {
            var evs = new List<Spine.Event>();
            foreach (var e in a.Events) evs.Add(new Spine.Event(e.Key, e.Value));
            return new Spine.Animation(a.Name, a.Duration, evs.ToArray());
        }

        public static SkeletonDataAsset MakeData(string name, string[] skins, List<Spine.Animation> anims)
        {
            return SkeletonDataAsset.Create(name, skins, anims.ToArray());
        }
    }

    static class SpriteBridge
    {
        public static Sprite Make(string name)
        {
            return Host.Assets.Sprite(name);
        }
    }
}
