// Stand-in for Unity (UnityEngine): the built-in components and assets the game uses — Camera, colliders, renderers, TextMesh,
// Canvas/CanvasGroup, AudioSource, legacy Animation, AnimationCurve, Sprite, Texture2D, Material, AudioClip, TextAsset.
// They hold their values and draw or sound nothing; the Animation and AudioSource clocks run on the frame clock.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
	public sealed class Camera : Behaviour
	{
		[SerializeField] bool m_Orthographic = true;
		[SerializeField] float m_OrthographicSize = 5f;

		public bool orthographic { get { return m_Orthographic; } set { m_Orthographic = value; } }
		public float orthographicSize { get { return m_OrthographicSize; } set { m_OrthographicSize = value; } }

		// The enabled camera on the first active object tagged "MainCamera".
		public static Camera main
		{
			get
			{
				foreach (GameObject go in EngineHost.LiveObjects())
				{
					if (go.m_Tag != "MainCamera" || !go.activeInHierarchy) continue;
					Camera c = go.GetComponent<Camera>();
					if (c != null && c.m_Enabled) return c;
				}
				return null;
			}
		}

		// Orthographic projection: one world unit is Screen.height / (2 * orthographicSize) pixels; z is the distance along the view.
		float UnitsPerPixel { get { return 2f * m_OrthographicSize / Screen.height; } }

		/// <summary>
		/// Always uses the orthographic mapping, even when orthographic is false, where Unity would
		/// use a perspective projection; WorldToScreenPoint below does the same.
		/// </summary>
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			float u = UnitsPerPixel;
			Vector3 local = new Vector3((position.x - Screen.width / 2f) * u, (position.y - Screen.height / 2f) * u, position.z);
			return transform.position + transform.rotation * local;
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			float u = UnitsPerPixel;
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			return new Vector3(local.x / u + Screen.width / 2f, local.y / u + Screen.height / 2f, local.z);
		}
	}

	public class Collider : Component
	{
		[SerializeField] internal bool m_Enabled = true;

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

		/// <summary>
		/// Only BoxCollider overrides this, so a ray never hits a collider of any other type,
		/// unlike Unity's physics, which also tests sphere, capsule and mesh colliders.
		/// </summary>
		internal virtual bool Raycast(Vector3 origin, Vector3 direction, out float distance)
		{
			distance = 0f;
			return false;
		}
	}

	public sealed class BoxCollider : Collider
	{
		[SerializeField] Vector3 m_Center = Vector3.zero;
		[SerializeField] Vector3 m_Size = Vector3.one;

		public Vector3 center { get { return m_Center; } set { m_Center = value; } }
		public Vector3 size { get { return m_Size; } set { m_Size = value; } }

		// Slab test in the box's local space; the ray parameter is the same in both spaces.
		internal override bool Raycast(Vector3 origin, Vector3 direction, out float distance)
		{
			distance = 0f;
			Vector3 o = transform.InverseTransformPoint(origin);
			Vector3 d = transform.InverseTransformPoint(origin + direction) - o;
			Vector3 lo = m_Center - m_Size * 0.5f, hi = m_Center + m_Size * 0.5f;
			float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
			float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z }, los = { lo.x, lo.y, lo.z }, his = { hi.x, hi.y, hi.z };
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(ds[i]) < 1e-9f)
				{
					if (os[i] < los[i] || os[i] > his[i]) return false;
					continue;
				}
				float t1 = (los[i] - os[i]) / ds[i], t2 = (his[i] - os[i]) / ds[i];
				if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
				tmin = Math.Max(tmin, t1);
				tmax = Math.Min(tmax, t2);
				if (tmin > tmax + 1e-6f) return false;
			}
			if (tmax < 0f) return false;
			// A ray that starts inside the box hits it at distance 0, unlike Unity, whose raycasts
			// do not detect a collider that contains the ray's origin.
			distance = Math.Max(tmin, 0f);
			return true;
		}
	}

	public class Texture : Object
	{
		[SerializeField] internal int m_Width;
		[SerializeField] internal int m_Height;

		public virtual int width { get { return m_Width; } }
		public virtual int height { get { return m_Height; } }
	}

	public sealed class Texture2D : Texture
	{
		[SerializeField] Color32[] m_Pixels;

		public Texture2D(int width, int height)
		{
			m_Width = width;
			m_Height = height;
			m_Pixels = new Color32[width * height];
		}

		// A PNG (8-bit RGBA) of the texture's pixels.
		public byte[] EncodeToPNG()
		{
			MemoryStream raw = new MemoryStream();
			for (int y = m_Height - 1; y >= 0; y--)
			{
				raw.WriteByte(0);
				for (int x = 0; x < m_Width; x++)
				{
					Color32 c = m_Pixels[y * m_Width + x];
					raw.WriteByte(c.r); raw.WriteByte(c.g); raw.WriteByte(c.b); raw.WriteByte(c.a);
				}
			}
			MemoryStream z = new MemoryStream();
			using (ZLibStream zs = new ZLibStream(z, CompressionLevel.Optimal, true)) raw.WriteTo(zs);
			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
			byte[] ihdr = new byte[13];
			BigEndian(ihdr, 0, m_Width);
			BigEndian(ihdr, 4, m_Height);
			ihdr[8] = 8; ihdr[9] = 6;
			Chunk(png, "IHDR", ihdr);
			Chunk(png, "IDAT", z.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static void BigEndian(byte[] b, int at, int v)
		{
			b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v;
		}

		static void Chunk(Stream s, string type, byte[] data)
		{
			byte[] len = new byte[4];
			BigEndian(len, 0, data.Length);
			s.Write(len, 0, 4);
			byte[] td = new byte[4 + data.Length];
			Encoding.ASCII.GetBytes(type).CopyTo(td, 0);
			data.CopyTo(td, 4);
			s.Write(td, 0, td.Length);
			byte[] crc = new byte[4];
			BigEndian(crc, 0, (int)Crc32(td));
			s.Write(crc, 0, 4);
		}

		static uint Crc32(byte[] data)
		{
			uint c = 0xFFFFFFFF;
			foreach (byte b in data)
			{
				c ^= b;
				for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
			}
			return c ^ 0xFFFFFFFF;
		}
	}

	public sealed class Sprite : Object
	{
		[SerializeField] Texture2D m_Texture;
		[SerializeField] Rect m_Rect;

		Sprite() { }

		public Texture2D texture { get { return m_Texture; } }
		public Rect rect { get { return m_Rect; } }

		/// <summary>
		/// The pivot argument is dropped, unlike Unity, which stores it on the sprite.
		/// </summary>
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			Sprite s = new Sprite();
			s.m_Texture = texture;
			s.m_Rect = rect;
			return s;
		}
	}

	public class Material : Object
	{
		public Texture mainTexture { get; set; }

		public Material(Material source)
		{
			m_Name = source.m_Name;
			mainTexture = source.mainTexture;
		}

		internal Material() { }
	}

	public class Renderer : Component
	{
		[SerializeField] internal bool m_Enabled = true;
		[SerializeField] int m_SortingOrder;
		[SerializeField] Material m_SharedMaterial;
		Material m_Instance;

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		public int sortingOrder { get { return m_SortingOrder; } set { m_SortingOrder = value; } }

		// As in Unity, reading material gives this renderer its own copy of the shared material.
		public Material material
		{
			get
			{
				if (m_Instance == null)
				{
					// The copy keeps the shared material's name, unlike Unity, which adds "
					// (Instance)" to the name of a renderer's own material.
					m_Instance = m_SharedMaterial == null ? new Material() : new Material(m_SharedMaterial);
					m_SharedMaterial = m_Instance;
				}
				return m_Instance;
			}
			set { m_Instance = value; m_SharedMaterial = value; }
		}
	}

	public class MeshRenderer : Renderer { }

	public sealed class SpriteRenderer : Renderer
	{
		[SerializeField] Sprite m_Sprite;
		[SerializeField] Color m_Color = Color.white;

		public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
		public Color color { get { return m_Color; } set { m_Color = value; } }
	}

	public sealed class TextMesh : Component
	{
		[SerializeField] string m_Text = "";
		[SerializeField] Color m_Color = Color.white;
		[SerializeField] float m_CharacterSize = 1f;

		public string text { get { return m_Text; } set { m_Text = value; } }
		public Color color { get { return m_Color; } set { m_Color = value; } }
		public float characterSize { get { return m_CharacterSize; } set { m_CharacterSize = value; } }
	}

	public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1, WorldSpace = 2 }

	[RequireComponent(typeof(RectTransform))]
	public sealed class Canvas : Behaviour
	{
		[SerializeField] RenderMode m_RenderMode;
		[SerializeField] Camera m_WorldCamera;
		[SerializeField] int m_SortingOrder;

		public RenderMode renderMode { get { return m_RenderMode; } set { m_RenderMode = value; } }
		public Camera worldCamera { get { return m_WorldCamera; } set { m_WorldCamera = value; } }
		public int sortingOrder { get { return m_SortingOrder; } set { m_SortingOrder = value; } }
	}

	public sealed class CanvasGroup : Component
	{
		[SerializeField] float m_Alpha = 1f;

		public float alpha { get { return m_Alpha; } set { m_Alpha = Mathf.Clamp01(value); } }
	}

	public sealed class AudioClip : Object
	{
		[SerializeField] int m_Samples;
		[SerializeField] int m_Channels = 1;
		[SerializeField] int m_Frequency = 44100;

		AudioClip() { }

		public float length { get { return m_Frequency > 0 ? (float)m_Samples / m_Frequency : 0f; } }
		public int samples { get { return m_Samples; } }
		public int channels { get { return m_Channels; } }

		/// <summary>
		/// The stream flag is ignored and the clip holds no sample data, only the counts that give
		/// its length, unlike Unity, whose created clip carries sample data.
		/// </summary>
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			AudioClip c = new AudioClip();
			c.m_Name = name;
			c.m_Samples = lengthSamples;
			c.m_Channels = channels;
			c.m_Frequency = frequency;
			return c;
		}
	}

	public sealed class AudioSource : Behaviour
	{
		[SerializeField] AudioClip m_Clip;
		[SerializeField] float m_Volume = 1f;
		[SerializeField] bool m_Loop;
		bool m_Playing;
		float m_Time;

		public AudioClip clip { get { return m_Clip; } set { m_Clip = value; } }
		public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }
		public bool loop { get { return m_Loop; } set { m_Loop = value; } }
		public bool isPlaying { get { return m_Playing; } }
		public float time { get { return m_Time; } }

		public void Play()
		{
			if (m_Clip == null) return;
			m_Playing = true;
			m_Time = 0f;
		}

		public void Stop()
		{
			m_Playing = false;
			m_Time = 0f;
		}

		internal override bool Ticks { get { return true; } }

		internal override void EngineTick(float dt)
		{
			if (!m_Playing) return;
			if (m_Clip == null) { m_Playing = false; return; }
			m_Time += dt;
			float len = m_Clip.length;
			if (m_Time < len) return;
			if (m_Loop && len > 0f) m_Time %= len;
			else Stop();
		}
	}

	public enum WrapMode
	{
		Default = 0,
		Once = 1,
		Clamp = 1,
		Loop = 2,
		PingPong = 4,
		ClampForever = 8
	}

	public sealed class AnimationClip : Object
	{
		[SerializeField] float m_Length;
		[SerializeField] WrapMode m_WrapMode;

		public AnimationClip() { }

		// For the host: a blank legacy clip with a name and a length in seconds.
		public AnimationClip(string name, float length)
		{
			m_Name = name;
			m_Length = length;
		}

		public float length { get { return m_Length; } }
		public WrapMode wrapMode { get { return m_WrapMode; } set { m_WrapMode = value; } }
	}

	public sealed class AnimationState : TrackedReference
	{
		internal Animation m_Owner;
		internal AnimationClip m_Clip;
		internal string m_Name;
		internal float m_Time;

		public string name { get { return m_Name; } }
		public AnimationClip clip { get { return m_Clip; } }
		public float length { get { return m_Clip.length; } }
		public bool enabled { get; set; }
		public float weight { get; set; }
		public int layer { get; set; }
		public float speed { get; set; } = 1f;
		public WrapMode wrapMode { get; set; }

		public float time { get { return m_Time; } set { m_Time = value; } }

		public float normalizedTime
		{
			get { return length > 0f ? m_Time / length : 0f; }
			set { m_Time = value * length; }
		}

		public float normalizedSpeed
		{
			get { return length > 0f ? speed / length : 0f; }
			set { speed = value * length; }
		}

		internal WrapMode EffectiveWrap
		{
			get
			{
				if (wrapMode != WrapMode.Default) return wrapMode;
				if (m_Owner.wrapMode != WrapMode.Default) return m_Owner.wrapMode;
				return m_Clip.wrapMode;
			}
		}
	}

	// Legacy animation: clips are named AnimationClips with a length; playing them advances their states on the frame clock.
	public sealed class Animation : Behaviour, IEnumerable
	{
		[SerializeField] AnimationClip m_Clip;
		[SerializeField] List<AnimationClip> m_Clips = new List<AnimationClip>();
		[SerializeField] List<string> m_ClipNames = new List<string>();
		[SerializeField] WrapMode m_WrapMode;
		List<AnimationState> m_States;

		public AnimationClip clip { get { return m_Clip; } set { m_Clip = value; } }
		public WrapMode wrapMode { get { return m_WrapMode; } set { m_WrapMode = value; } }

		List<AnimationState> States
		{
			get
			{
				if (m_States == null)
				{
					m_States = new List<AnimationState>();
					for (int i = 0; i < m_Clips.Count; i++) m_States.Add(NewState(m_Clips[i], m_ClipNames[i]));
				}
				return m_States;
			}
		}

		AnimationState NewState(AnimationClip clip, string name)
		{
			return new AnimationState { m_Owner = this, m_Clip = clip, m_Name = name, weight = 0f };
		}

		public void AddClip(AnimationClip clip, string newName)
		{
			RemoveClip(newName);
			m_Clips.Add(clip);
			m_ClipNames.Add(newName);
			States.Add(NewState(clip, newName));
			if (m_Clip == null) m_Clip = clip;
		}

		public void RemoveClip(string clipName)
		{
			int i = m_ClipNames.IndexOf(clipName);
			if (i < 0) return;
			m_Clips.RemoveAt(i);
			m_ClipNames.RemoveAt(i);
			States.RemoveAll(s => s.m_Name == clipName);
		}

		public AnimationClip GetClip(string name)
		{
			AnimationState s = this[name];
			return s == null ? null : s.m_Clip;
		}

		public AnimationState this[string name]
		{
			get
			{
				foreach (AnimationState s in States) if (s.m_Name == name) return s;
				return null;
			}
		}

		public bool isPlaying
		{
			get
			{
				foreach (AnimationState s in States) if (s.enabled) return true;
				return false;
			}
		}

		public bool IsPlaying(string name)
		{
			AnimationState s = this[name];
			return s != null && s.enabled;
		}

		public bool Play()
		{
			if (m_Clip == null) return false;
			foreach (AnimationState s in States) if (s.m_Clip == m_Clip) return Play(s.m_Name);
			return false;
		}

		// Stops the other states of the same layer; a playing state goes on from where it is.
		public bool Play(string animation)
		{
			AnimationState state = this[animation];
			if (state == null) return false;
			foreach (AnimationState s in States)
				if (!ReferenceEquals(s, state) && s.layer == state.layer && s.enabled) StopState(s);
			state.enabled = true;
			state.weight = 1f;
			return true;
		}

		public void CrossFade(string animation) { Play(animation); }

		/// <summary>
		/// Switches to the animation at once and ignores fadeLength, unlike Unity, which blends the
		/// weights over that time; the overload above likewise skips Unity's default fade.
		/// </summary>
		public void CrossFade(string animation, float fadeLength) { Play(animation); }

		public void Stop()
		{
			foreach (AnimationState s in States) StopState(s);
		}

		public void Stop(string name)
		{
			AnimationState s = this[name];
			if (s != null) StopState(s);
		}

		static void StopState(AnimationState s)
		{
			s.enabled = false;
			s.m_Time = 0f;
		}

		public IEnumerator GetEnumerator() { return States.ToArray().GetEnumerator(); }

		internal override bool Ticks { get { return true; } }

		internal override void EngineTick(float dt)
		{
			foreach (AnimationState s in States.ToArray())
			{
				if (!s.enabled) continue;
				s.m_Time += dt * s.speed;
				float len = s.length;
				WrapMode w = s.EffectiveWrap;
				if (w == WrapMode.Loop || w == WrapMode.PingPong) continue;
				if (w == WrapMode.ClampForever)
				{
					if (s.m_Time > len) s.m_Time = len;
					if (s.m_Time < 0f) s.m_Time = 0f;
					continue;
				}
				if (s.m_Time >= len || s.m_Time < 0f) StopState(s);
			}
		}
	}

	public struct Keyframe
	{
		public float time;
		public float value;
		public float inTangent;
		public float outTangent;

		public Keyframe(float time, float value, float inTangent, float outTangent) { this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; }
	}

	// Hermite curve through its keys, clamped outside them.
	[Serializable]
	public class AnimationCurve
	{
		[SerializeField] Keyframe[] m_Keys;

		public AnimationCurve(params Keyframe[] keys) { m_Keys = keys == null ? new Keyframe[0] : (Keyframe[])keys.Clone(); Sort(); }

		public AnimationCurve() : this(new Keyframe[0]) { }

		public int length { get { return m_Keys.Length; } }
		public Keyframe this[int index] { get { return m_Keys[index]; } }

		void Sort() { Array.Sort(m_Keys, (a, b) => a.time.CompareTo(b.time)); }

		/// <summary>
		/// Always holds the end values outside the keys, unlike Unity, where preWrapMode and
		/// postWrapMode can make the curve loop or ping-pong there.
		/// </summary>
		public float Evaluate(float time)
		{
			if (m_Keys.Length == 0) return 0f;
			if (time <= m_Keys[0].time) return m_Keys[0].value;
			Keyframe last = m_Keys[m_Keys.Length - 1];
			if (time >= last.time) return last.value;
			int i = 0;
			while (m_Keys[i + 1].time < time) i++;
			Keyframe a = m_Keys[i], b = m_Keys[i + 1];
			float dt = b.time - a.time;
			if (dt <= 0f) return b.value;
			float t = (time - a.time) / dt, t2 = t * t, t3 = t2 * t;
			float m0 = a.outTangent * dt, m1 = b.inTangent * dt;
			if (float.IsInfinity(m0) || float.IsInfinity(m1)) return a.value;
			return (2 * t3 - 3 * t2 + 1) * a.value + (t3 - 2 * t2 + t) * m0 + (-2 * t3 + 3 * t2) * b.value + (t3 - t2) * m1;
		}

		public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			float s = timeEnd == timeStart ? 0f : (valueEnd - valueStart) / (timeEnd - timeStart);
			return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, s), new Keyframe(timeEnd, valueEnd, s, 0f));
		}
	}

	public class TextAsset : Object
	{
		[SerializeField] string m_Text;

		public TextAsset() : this("") { }

		public TextAsset(string text)
		{
			m_Text = text ?? "";
		}

		public string text { get { return m_Text; } }

		public override string ToString() { return m_Text; }
	}
}
