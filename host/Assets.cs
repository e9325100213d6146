// Placeholder art for the host's scenes: blank named sprites, silent clips and Spine skeleton data that
// list the animations (name, length) and events (name, time) the game plays and waits for.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Host
{
    public static class Assets
    {
        /// <summary>A blank sprite with this name.</summary>
        public static Sprite Sprite(string name)
        {
            var s = UnityEngine.Sprite.Create(null, new Rect(0, 0, 100, 100), new Vector2(0.5f, 0.5f));
            s.name = name;
            return s;
        }

        public static Sprite[] Sprites(string prefix, int n)
        {
            var r = new Sprite[n];
            for (int i = 0; i < n; i++) r[i] = Sprite(prefix + i);
            return r;
        }

        /// <summary>Blank sprites named prefix + each name, in that order.</summary>
        public static Sprite[] Named(string prefix, params string[] names)
        {
            var r = new Sprite[names.Length];
            for (int i = 0; i < names.Length; i++) r[i] = Sprite(prefix + names[i]);
            return r;
        }

        /// <summary>A silent clip with this name (one second long).</summary>
        public static AudioClip Clip(string name)
        {
            return AudioClip.Create(name, 44100, 1, 44100, false);
        }

        /// <summary>One animation of a skeleton: its length and its events as ("name", time) pairs.</summary>
        public static Spine.Animation Anim(string name, float duration, params object[] events)
        {
            var evs = new List<Spine.Event>();
            for (int i = 0; i + 1 < events.Length; i += 2)
                evs.Add(new Spine.Event((string)events[i], System.Convert.ToSingle(events[i + 1])));
            return new Spine.Animation(name, duration, evs.ToArray());
        }

        /// <summary>Skeleton data named name with these skins (null: the default skin only) and animations.</summary>
        public static SkeletonDataAsset Skeleton(string name, string[] skins, params Spine.Animation[] anims)
        {
            return SkeletonDataAsset.Create(name, skins, anims);
        }

        /// <summary>What Resources.Load finds: one clip per sound name the game plays from
        /// "Sounds/Audios/&lt;name&gt;" (M_Functions.M_AudioName, plus the numbered star and judge voices).</summary>
        public static void Register()
        {
            var names = new List<string>();
            foreach (FieldInfo f in typeof(M_Functions.M_AudioName).GetFields(BindingFlags.Public | BindingFlags.Static))
                if (f.FieldType == typeof(string)) names.Add((string)f.GetValue(null));
            for (int i = 1; i <= 3; i++)
            {
                names.Add("LightStar" + i);
                names.Add("Voice_Judge" + i);
            }
            foreach (string n in names) EngineHost.RegisterAsset("Sounds/Audios/" + n, Clip(n));
        }
    }
}
