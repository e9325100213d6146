// Stand-in for Unity (UnityEngine): EngineHost, the player loop that the host drives in place of Unity's player —
// scenes and assets, frames on a fixed 1/40 s clock, the life-cycle messages, coroutines, Destroy, input and clicks.
//
// Frame order: posted device callbacks, Start (for behaviours not yet started, also those made during the last frame),
// Update, coroutines (null / WaitForSeconds / Coroutine / AsyncOperation), Animation and AudioSource clocks,
// LateUpdate, WaitForEndOfFrame coroutines, Destroy, then a scene load asked for during the frame.
// A scene load destroys every root object not kept by DontDestroyOnLoad (or HideFlags.DontSave), then runs the scene's builder.
// Objects a scene builder (or Instantiate) makes get Awake/OnEnable after the builder (or the clone) is complete, so the
// fields the builder sets are in place, as in Unity where Awake runs after the scene is deserialized.
// Prefabs: EngineHost.AsPrefab(go) (and RegisterAsset of a GameObject/Component) turn a hierarchy into an asset: it is not in
// the scene (no messages, Find does not see it, scene loads keep it) and Instantiate makes live copies of it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using UnityEngine.EventSystems;

namespace UnityEngine
{
	public static class EngineHost
	{
		/// <summary>
		/// Each frame advances the clock by exactly this amount, whatever the wall-clock time, so
		/// time-based code always sees 40 frames per second. In Unity the step follows the real
		/// frame duration.
		/// </summary>
		public const float FrameTime = 1f / 40f;

		// ---------------------------------------------------------------- state
		static readonly List<GameObject> s_Objects = new List<GameObject>();
		static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
		static readonly List<Component> s_Tickers = new List<Component>();
		static readonly List<Routine> s_Routines = new List<Routine>();
		static readonly List<Object> s_DestroyQueue = new List<Object>();
		static readonly List<KeyValuePair<Object, double>> s_TimedDestroys = new List<KeyValuePair<Object, double>>();
		static readonly List<MonoBehaviour> s_PendingAwake = new List<MonoBehaviour>();
		static readonly List<KeyValuePair<string, Action>> s_Scenes = new List<KeyValuePair<string, Action>>();
		static readonly Dictionary<string, Object> s_Assets = new Dictionary<string, Object>();
		static readonly Dictionary<string, Object> s_FileAssets = new Dictionary<string, Object>();
		static readonly List<Action> s_Posts = new List<Action>();
		static readonly List<PendingAsync> s_AsyncLoads = new List<PendingAsync>();
		static int s_DeferDepth;
		static int s_PendingLoad = -1;
		internal static int s_Frame;
		internal static double s_Time;
		internal static bool s_InFrame;
		static bool s_EndOfFramePhase;
		internal static string s_LoadedLevelName = "";
		internal static string s_PersistentPath = Path.Combine(AppContext.BaseDirectory, "PersistentData");

		// input
		static Vector3 s_MousePos, s_PrevMousePos, s_MouseDelta;
		static bool s_Held, s_PrevHeld, s_Down, s_Up;
		static HashSet<KeyCode> s_PendingKeys = new HashSet<KeyCode>();
		static HashSet<KeyCode> s_KeysDown = new HashSet<KeyCode>();
		static readonly Dictionary<string, float> s_Axes = new Dictionary<string, float>();

		// ---------------------------------------------------------------- public API (host side)

		/// <summary>Debug.Log, print, and exceptions caught in game callbacks. Subscribers are kept across Reset.</summary>
		public static event Action<string> Log;

		/// <summary>Raised by Reset, so that other stand-ins clear their statics. Subscribers are kept across Reset.</summary>
		public static event Action OnReset;

		/// <summary>Application.Quit was called.</summary>
		public static bool QuitRequested { get; set; }

		/// <summary>Where Resources.Load looks for files (path + ".txt" etc. load as a TextAsset) when no asset is registered.</summary>
		public static string ResourcesFolder { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");

		/// <summary>Application.version (the bundle version of the player settings).</summary>
		public static string Version { get; set; } = "1.0";

		public static void Reset(string persistentDataPath)
		{
			foreach (GameObject go in s_Objects)
			{
				go.m_Destroyed = true;
				foreach (Component c in go.m_Components) c.m_Destroyed = true;
			}
			s_Objects.Clear();
			s_Behaviours.Clear();
			s_Tickers.Clear();
			s_Routines.Clear();
			s_DestroyQueue.Clear();
			s_TimedDestroys.Clear();
			s_PendingAwake.Clear();
			s_Scenes.Clear();
			s_Assets.Clear();
			s_FileAssets.Clear();
			s_Posts.Clear();
			s_AsyncLoads.Clear();
			s_DeferDepth = 0;
			s_PendingLoad = -1;
			s_Frame = 0;
			s_Time = 0;
			s_InFrame = false;
			s_EndOfFramePhase = false;
			s_LoadedLevelName = "";
			s_MousePos = s_PrevMousePos = s_MouseDelta = Vector3.zero;
			s_Held = s_PrevHeld = s_Down = s_Up = false;
			s_PendingKeys = new HashSet<KeyCode>();
			s_KeysDown = new HashSet<KeyCode>();
			s_Axes.Clear();
			QuitRequested = false;
			Debug.s_Logger.logEnabled = true;
			Application.s_TargetFrameRate = -1;
			s_PersistentPath = persistentDataPath;
			Directory.CreateDirectory(persistentDataPath);
			PlayerPrefs.Reload();
			if (OnReset != null) OnReset();
		}

		/// <summary>Adds a scene; its build index is the registration order.</summary>
		public static void RegisterScene(string name, Action build) { s_Scenes.Add(new KeyValuePair<string, Action>(name, build)); }

		/// <summary>What Resources.Load(path) returns (path without extension). A GameObject or Component becomes a prefab asset.</summary>
		public static void RegisterAsset(string path, Object asset)
		{
			if (asset is GameObject || asset is Component) AsPrefab(asset);
			s_Assets[path] = asset;
		}

		/// <summary>Turns the hierarchy of obj into a prefab asset (out of the scene, kept across loads, copied by Instantiate).</summary>
		public static T AsPrefab<T>(T obj) where T : Object
		{
			GameObject go = obj as GameObject;
			if (ReferenceEquals(go, null) && obj is Component) go = ((Component)(Object)obj).m_GameObject;
			if (ReferenceEquals(go, null)) return obj;
			if (!ReferenceEquals(go.m_Transform.m_Parent, null)) go.m_Transform.SetParent(null, false);
			SetPrefab(go, true);
			return obj;
		}

		/// <summary>A new, empty prefab asset root named name (children parented to it are part of the asset).</summary>
		public static GameObject NewPrefab(string name) { return AsPrefab(new GameObject(name)); }

		/// <summary>Runs build with Awake/OnEnable held back until it returns (as a scene builder is run).</summary>
		public static void Build(Action build)
		{
			s_DeferDepth++;
			try { build(); }
			finally { EndDefer(); }
		}

		public static void LoadScene(int index) { RequestLoad(index, false); }

		public static void LoadScene(string name)
		{
			int i = SceneIndex(name);
			if (i >= 0) RequestLoad(i, false);
		}

		public static void Frame()
		{
			if (s_InFrame) throw new InvalidOperationException("EngineHost.Frame called during a frame");
			s_InFrame = true;
			try
			{
				s_Frame++;
				s_Time = s_Frame * (double)FrameTime;
				UpdateInput();
				RunPosts();
				foreach (PendingAsync p in s_AsyncLoads) if (p.frame < s_Frame) p.op.m_Progress = 0.9f;
				RunStarts();
				RunMessage("Update");
				RunRoutines(false);
				RunTickers();
				RunMessage("LateUpdate");
				s_EndOfFramePhase = true;
				RunRoutines(true);
				s_EndOfFramePhase = false;
				ProcessDestroys();
				if (s_PendingLoad >= 0)
				{
					int i = s_PendingLoad;
					s_PendingLoad = -1;
					DoLoad(i);
				}
				// An async load finishes at the end of the first frame after the one it was
				// requested in: a request at frame 5 gets progress 0.9 at the start of frame 6 and
				// is loaded and done at its end. This is a fixed delay, unlike Unity, where the
				// load takes as long as the loading does.
				foreach (PendingAsync p in s_AsyncLoads.ToArray())
				{
					if (p.frame >= s_Frame) continue;
					s_AsyncLoads.Remove(p);
					DoLoad(p.index);
					p.op.m_Progress = 1f;
					p.op.m_Done = true;
				}
				Compact();
			}
			finally
			{
				s_InFrame = false;
				s_EndOfFramePhase = false;
			}
		}

		public static void RunFrames(int n)
		{
			for (int i = 0; i < n; i++) Frame();
		}

		public static void RunSeconds(float seconds)
		{
			if (seconds <= 0f) return;
			RunFrames(Math.Max(1, (int)Math.Round(seconds / FrameTime)));
		}

		/// <summary>Runs a at the start of the next frame (device callbacks use it).</summary>
		public static void Post(Action a) { s_Posts.Add(a); }

		/// <summary>Pointer position in screen pixels (0,0 bottom left; 1080x1920).</summary>
		public static Vector3 MousePosition
		{
			get { return s_MousePos; }
			set { s_MousePos = value; }
		}

		/// <summary>Held state of the primary button/touch; GetMouseButtonDown/Up are derived at the start of each frame.</summary>
		public static bool MouseButton
		{
			get { return s_Held; }
			set { s_Held = value; }
		}

		/// <summary>GetKeyDown(k) is true during the next frame.</summary>
		public static void PressKey(KeyCode k) { s_PendingKeys.Add(k); }

		/// <summary>Input.GetAxis(name) answers v from now on. Without it "Mouse X"/"Mouse Y" follow the pointer's movement.</summary>
		public static void SetAxis(string name, float v) { s_Axes[name] = v; }

		/// <summary>A UI click on go: the click handlers, bubbling to the parents as the EventSystem does.</summary>
		public static void Click(GameObject go)
		{
			if (Object.IsNull(go) || !go.activeInHierarchy)
			{
				Write("Click: " + (Object.IsNull(go) ? "(none)" : go.name) + " is not active");
				return;
			}
			PointerEventData data = new PointerEventData();
			// Only OnPointerClick is sent, with an empty PointerEventData, on the given object and
			// its parents. Unlike Unity's EventSystem, no pointer down or pointer up handlers run
			// and no raycast decides the target.
			ExecuteHierarchy<IPointerClickHandler>(go, h => h.OnPointerClick(data));
		}

		/// <summary>OnMouseDown on the enabled scripts of go.</summary>
		public static void MouseDown(GameObject go) { MouseMessage(go, "OnMouseDown"); }

		/// <summary>OnMouseUp on the enabled scripts of go.</summary>
		public static void MouseUp(GameObject go) { MouseMessage(go, "OnMouseUp"); }

		/// <summary>The active object whose enabled Collider the camera ray through screenPos hits first (ties: last created).</summary>
		public static GameObject Pick(Vector3 screenPos)
		{
			Camera cam = Camera.main;
			if (cam == null) return null;
			Vector3 origin = cam.ScreenToWorldPoint(new Vector3(screenPos.x, screenPos.y, 0f));
			Vector3 dir = cam.transform.forward;
			GameObject best = null;
			float bestT = float.PositiveInfinity;
			foreach (GameObject go in LiveObjects())
			{
				if (!go.activeInHierarchy) continue;
				foreach (Component c in go.m_Components)
				{
					Collider col = c as Collider;
					float t;
					if (col != null && col.m_Enabled && col.Raycast(origin, dir, out t) && t <= bestT)
					{
						bestT = t;
						best = go;
					}
				}
			}
			return best;
		}

		/// <summary>Live scene objects (not destroyed, not prefab assets), in creation order.</summary>
		public static IEnumerable<GameObject> AllObjects
		{
			get
			{
				foreach (GameObject go in LiveObjects()) if (!go.m_Prefab) yield return go;
			}
		}

		/// <summary>"A/B/C": the first active root named A, then Transform.Find("B/C").</summary>
		public static GameObject FindPath(string path)
		{
			if (path == null) return null;
			string p = path.Trim('/');
			int slash = p.IndexOf('/');
			string rootName = slash < 0 ? p : p.Substring(0, slash);
			foreach (GameObject go in LiveObjects())
			{
				if (go.m_Prefab || !ReferenceEquals(go.m_Transform.m_Parent, null) || go.m_Name != rootName || !go.activeInHierarchy) continue;
				if (slash < 0) return go;
				Transform t = go.m_Transform.Find(p.Substring(slash + 1));
				return ReferenceEquals(t, null) ? null : t.m_GameObject;
			}
			return null;
		}

		// ---------------------------------------------------------------- internals used by the other stand-in files

		internal static void Write(string line)
		{
			Action<string> log = Log;
			if (log != null) log(line);
		}

		internal static void LogException(Exception e)
		{
			while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
			Write("Exception: " + e.GetType().Name + ": " + e.Message + " at " + FirstGameFrame(e));
		}

		static string FirstGameFrame(Exception e)
		{
			StackFrame[] frames = new StackTrace(e, false).GetFrames();
			string fallback = "?";
			foreach (StackFrame f in frames)
			{
				MethodBase m = f.GetMethod();
				if (m == null || m.DeclaringType == null) continue;
				if (fallback == "?") fallback = Describe(m);
				Assembly asm = m.DeclaringType.Assembly;
				string an = asm.GetName().Name;
				if (asm == typeof(EngineHost).Assembly || an.StartsWith("System") || an == "mscorlib" || an == "netstandard") continue;
				return Describe(m);
			}
			return fallback;
		}

		static string Describe(MethodBase m)
		{
			Type t = m.DeclaringType;
			string name = m.Name;
			while (t.Name.StartsWith("<") && t.DeclaringType != null)
			{
				int close = t.Name.IndexOf('>');
				if (close > 1) name = t.Name.Substring(1, close - 1);
				t = t.DeclaringType;
			}
			if (name.StartsWith("<"))
			{
				int close = name.IndexOf('>');
				if (close > 1) name = name.Substring(1, close - 1);
			}
			return t.FullName + "." + name;
		}

		internal static IEnumerable<GameObject> LiveObjects()
		{
			for (int i = 0; i < s_Objects.Count; i++)
			{
				GameObject go = s_Objects[i];
				if (!go.m_Destroyed) yield return go;
			}
		}

		internal static IEnumerable<Object> FindObjects(Type type)
		{
			foreach (GameObject go in LiveObjects())
			{
				if (!go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) { yield return go; continue; }
				foreach (Component c in go.m_Components.ToArray())
					if (type.IsInstanceOfType(c) && !c.m_Destroyed) yield return c;
			}
		}

		internal static void RegisterObject(GameObject go) { s_Objects.Add(go); }

		internal static void SetPrefab(GameObject go, bool prefab)
		{
			go.m_Prefab = prefab;
			foreach (Transform c in go.m_Transform.m_Children) SetPrefab(c.m_GameObject, prefab);
		}

		internal static void ComponentAdded(Component c, bool cloning)
		{
			if (c.Ticks) s_Tickers.Add(c);
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb == null) return;
			s_Behaviours.Add(mb);
			if (s_DeferDepth > 0 || cloning) { s_PendingAwake.Add(mb); return; }
			if (c.m_GameObject.activeInHierarchy) Wake(mb);
		}

		internal static void BeginDefer() { s_DeferDepth++; }

		internal static void EndDefer()
		{
			s_DeferDepth--;
			if (s_DeferDepth > 0) return;
			while (s_PendingAwake.Count > 0)
			{
				MonoBehaviour[] pending = s_PendingAwake.ToArray();
				s_PendingAwake.Clear();
				foreach (MonoBehaviour mb in pending)
					if (!mb.m_Awoken && !mb.m_Destroyed && mb.m_GameObject.activeInHierarchy) Wake(mb);
			}
		}

		static void Wake(MonoBehaviour mb)
		{
			if (mb.m_Awoken || mb.m_Destroyed) return;
			mb.m_Awoken = true;
			CallMessage(mb, "Awake");
			if (mb.m_Enabled && !mb.m_Destroyed && mb.m_GameObject.activeInHierarchy) CallMessage(mb, "OnEnable");
		}

		static void Subtree(GameObject go, List<GameObject> list, bool activeSelfOnly)
		{
			list.Add(go);
			foreach (Transform c in go.m_Transform.m_Children)
				if (!activeSelfOnly || c.m_GameObject.m_ActiveSelf) Subtree(c.m_GameObject, list, activeSelfOnly);
		}

		internal static void HierarchyActiveChanged(GameObject go, bool nowActive)
		{
			List<GameObject> list = new List<GameObject>();
			Subtree(go, list, true);
			foreach (GameObject g in list)
			{
				foreach (Component c in g.m_Components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb == null || mb.m_Destroyed) continue;
					if (nowActive)
					{
						if (!g.activeInHierarchy) break;
						if (!mb.m_Awoken)
						{
							if (s_DeferDepth > 0) s_PendingAwake.Add(mb);
							else Wake(mb);
						}
						else if (mb.m_Enabled) CallMessage(mb, "OnEnable");
					}
					else
					{
						if (mb.m_Awoken && mb.m_Enabled) CallMessage(mb, "OnDisable");
						StopRoutines(mb, r => true);
					}
				}
			}
		}

		internal static void BehaviourEnabledChanged(Behaviour b)
		{
			MonoBehaviour mb = b as MonoBehaviour;
			if (mb == null || !mb.m_Awoken || mb.m_Destroyed || !mb.m_GameObject.activeInHierarchy) return;
			CallMessage(mb, mb.m_Enabled ? "OnEnable" : "OnDisable");
		}

		// ---------------------------------------------------------------- messages by name (any access modifier)

		static readonly Dictionary<ValueTuple<Type, string, int>, MethodInfo> s_Methods = new Dictionary<ValueTuple<Type, string, int>, MethodInfo>();

		internal static MethodInfo FindMethod(Type type, string name, int argCount)
		{
			ValueTuple<Type, string, int> key = ValueTuple.Create(type, name, argCount);
			MethodInfo found;
			if (s_Methods.TryGetValue(key, out found)) return found;
			for (Type t = type; t != null && found == null; t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length == argCount && !m.IsGenericMethodDefinition) { found = m; break; }
			s_Methods[key] = found;
			return found;
		}

		static object Invoke(MethodInfo m, object target, object[] args)
		{
			try { return m.Invoke(target, args); }
			catch (Exception e) { LogException(e); return null; }
		}

		/// <summary>Calls a parameterless message; false when target has no such method.</summary>
		internal static bool CallMessage(object target, string name)
		{
			MethodInfo m = FindMethod(target.GetType(), name, 0);
			if (m == null) return false;
			object result = Invoke(m, target, null);
			if (name == "Start" && result is IEnumerator && target is MonoBehaviour) StartRoutine((MonoBehaviour)target, (IEnumerator)result, null);
			return true;
		}

		/// <summary>SendMessage: the one-argument method of that name, else the parameterless one.</summary>
		internal static bool CallMessage(object target, string name, object arg)
		{
			object result;
			return TryCall(target, name, arg, out result);
		}

		internal static bool TryCall(object target, string name, object arg, out object result)
		{
			result = null;
			MethodInfo m1 = FindMethod(target.GetType(), name, 1);
			MethodInfo m0 = FindMethod(target.GetType(), name, 0);
			if (m1 != null && (arg != null || m0 == null)) { result = Invoke(m1, target, new object[] { arg }); return true; }
			if (m0 != null) { result = Invoke(m0, target, null); return true; }
			return false;
		}

		static void RunMessage(string name)
		{
			foreach (MonoBehaviour mb in s_Behaviours.ToArray())
			{
				if (!mb.m_Started || mb.m_Destroyed || !mb.m_Enabled || !mb.m_GameObject.activeInHierarchy) continue;
				CallMessage(mb, name);
			}
		}

		static void RunStarts()
		{
			for (int pass = 0; pass < 100; pass++)
			{
				bool any = false;
				foreach (MonoBehaviour mb in s_Behaviours.ToArray())
				{
					if (mb.m_Started || !mb.m_Awoken || mb.m_Destroyed || !mb.m_Enabled || !mb.m_GameObject.activeInHierarchy) continue;
					mb.m_Started = true;
					any = true;
					CallMessage(mb, "Start");
				}
				if (!any) break;
			}
		}

		static void MouseMessage(GameObject go, string name)
		{
			if (Object.IsNull(go) || !go.activeInHierarchy) return;
			foreach (Component c in go.m_Components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && !mb.m_Destroyed && mb.m_Enabled) CallMessage(mb, name);
			}
		}

		static void ExecuteHierarchy<T>(GameObject go, Action<T> call) where T : class
		{
			for (Transform t = go.m_Transform; !ReferenceEquals(t, null); t = t.m_Parent)
			{
				bool any = false;
				foreach (Component c in t.m_GameObject.m_Components.ToArray())
				{
					T h = c as T;
					if (h == null || c.m_Destroyed) continue;
					Behaviour b = c as Behaviour;
					if (b != null && !b.isActiveAndEnabled) continue;
					any = true;
					try { call(h); }
					catch (Exception e) { LogException(e); }
				}
				if (any) return;
			}
		}

		static void RunPosts()
		{
			Action[] posts = s_Posts.ToArray();
			s_Posts.Clear();
			foreach (Action a in posts)
			{
				try { a(); }
				catch (Exception e) { LogException(e); }
			}
		}

		static void RunTickers()
		{
			foreach (Component c in s_Tickers.ToArray())
			{
				if (c.m_Destroyed || !c.m_GameObject.activeInHierarchy) continue;
				Behaviour b = c as Behaviour;
				if (b != null && !b.m_Enabled) continue;
				c.EngineTick(FrameTime);
			}
		}

		// ---------------------------------------------------------------- coroutines

		internal sealed class Routine
		{
			internal MonoBehaviour owner;
			internal string method;
			internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
			internal int kind;
			internal object waitOn;
			internal double until;
			internal int resumeFrame;
			internal bool done;
		}

		const int KFrame = 0, KSeconds = 1, KEndOfFrame = 2, KRoutine = 3, KAsync = 4;

		internal static Coroutine StartRoutine(MonoBehaviour mb, IEnumerator routine, string method)
		{
			if (routine == null)
			{
				Write("Error: StartCoroutine: routine is null");
				return null;
			}
			if (mb.m_Destroyed || !mb.m_GameObject.activeInHierarchy)
			{
				Write("Error: Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
				return null;
			}
			Routine r = new Routine { owner = mb, method = method };
			r.stack.Push(routine);
			s_Routines.Add(r);
			Coroutine handle = new Coroutine(r);
			Step(r);
			return handle;
		}

		static void Step(Routine r)
		{
			while (!r.done)
			{
				IEnumerator top = r.stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception e)
				{
					LogException(e);
					Finish(r);
					return;
				}
				if (r.done) return;
				if (!moved)
				{
					r.stack.Pop();
					if (r.stack.Count == 0) { Finish(r); return; }
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator) { r.stack.Push((IEnumerator)y); continue; }
				if (y is Coroutine)
				{
					Routine other = ((Coroutine)y).m_Run;
					if (other == null || other.done) continue;
					r.kind = KRoutine;
					r.waitOn = other;
					return;
				}
				if (y is AsyncOperation && !((AsyncOperation)y).m_Done)
				{
					r.kind = KAsync;
					r.waitOn = y;
					return;
				}
				if (y is WaitForSeconds)
				{
					r.kind = KSeconds;
					r.until = s_Time + ((WaitForSeconds)y).m_Seconds;
					r.resumeFrame = s_Frame + 1;
					return;
				}
				if (y is WaitForEndOfFrame)
				{
					r.kind = KEndOfFrame;
					r.resumeFrame = (s_InFrame && !s_EndOfFramePhase) ? s_Frame : s_Frame + 1;
					return;
				}
				r.kind = KFrame;
				r.resumeFrame = s_Frame + 1;
				return;
			}
		}

		static void Finish(Routine r)
		{
			r.done = true;
			r.stack.Clear();
			foreach (Routine w in s_Routines.ToArray())
				if (!w.done && w.kind == KRoutine && ReferenceEquals(w.waitOn, r) && Alive(w)) Step(w);
		}

		static bool Alive(Routine r) { return !r.owner.m_Destroyed && r.owner.m_GameObject.activeInHierarchy; }

		static bool Ready(Routine r, bool endOfFrame)
		{
			switch (r.kind)
			{
				case KFrame: return !endOfFrame && s_Frame >= r.resumeFrame;
				case KSeconds: return !endOfFrame && s_Frame >= r.resumeFrame && s_Time >= r.until - 1e-6;
				case KEndOfFrame: return endOfFrame && s_Frame >= r.resumeFrame;
				case KRoutine: return !endOfFrame && ((Routine)r.waitOn).done;
				case KAsync: return !endOfFrame && ((AsyncOperation)r.waitOn).m_Done;
			}
			return false;
		}

		static void RunRoutines(bool endOfFrame)
		{
			foreach (Routine r in s_Routines.ToArray())
			{
				if (r.done) continue;
				if (!Alive(r)) { r.done = true; continue; }
				if (Ready(r, endOfFrame)) Step(r);
			}
		}

		internal static void StopRoutines(MonoBehaviour mb, Predicate<Routine> match)
		{
			foreach (Routine r in s_Routines.ToArray())
				if (!r.done && ReferenceEquals(r.owner, mb) && match(r))
				{
					r.done = true;
					r.stack.Clear();
				}
		}

		// ---------------------------------------------------------------- Destroy

		internal static void QueueDestroy(Object obj, float t)
		{
			if (Object.IsNull(obj)) return;
			if (t > 0f)
			{
				s_TimedDestroys.Add(new KeyValuePair<Object, double>(obj, s_Time + t));
				return;
			}
			if (obj.m_DestroyQueued) return;
			obj.m_DestroyQueued = true;
			s_DestroyQueue.Add(obj);
		}

		static void ProcessDestroys()
		{
			foreach (KeyValuePair<Object, double> p in s_TimedDestroys.ToArray())
				if (s_Time >= p.Value - 1e-6)
				{
					s_TimedDestroys.Remove(p);
					QueueDestroy(p.Key, 0f);
				}
			while (s_DestroyQueue.Count > 0)
			{
				Object[] queue = s_DestroyQueue.ToArray();
				s_DestroyQueue.Clear();
				foreach (Object o in queue) DestroyNow(o);
			}
		}

		internal static void DestroyNow(Object o)
		{
			if (Object.IsNull(o)) return;
			GameObject go = o as GameObject;
			if (go == null && o is Component) go = ((Component)o).m_GameObject;
			if (go != null && go.m_Prefab)
			{
				Write("Error: Destroying assets is not permitted to avoid data loss (" + o.name + ").");
				return;
			}
			if (o is GameObject) { DestroyGameObject(go); return; }
			if (o is Transform)
			{
				Write("Error: Destroying the Transform of '" + o.name + "' is not allowed; destroy the GameObject instead.");
				return;
			}
			Component c = o as Component;
			if (c != null)
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && mb.m_Awoken)
				{
					if (mb.m_Enabled && mb.m_GameObject.activeInHierarchy) CallMessage(mb, "OnDisable");
					CallMessage(mb, "OnDestroy");
				}
				c.m_Destroyed = true;
				c.m_GameObject.m_Components.Remove(c);
				return;
			}
			o.m_Destroyed = true;
		}

		static void DestroyGameObject(GameObject go)
		{
			List<GameObject> all = new List<GameObject>();
			Subtree(go, all, false);
			if (go.activeInHierarchy)
				foreach (GameObject g in all)
				{
					if (!g.activeInHierarchy) continue;
					foreach (Component c in g.m_Components.ToArray())
					{
						MonoBehaviour mb = c as MonoBehaviour;
						if (mb != null && mb.m_Awoken && mb.m_Enabled && !mb.m_Destroyed) CallMessage(mb, "OnDisable");
					}
				}
			foreach (GameObject g in all)
				foreach (Component c in g.m_Components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb != null && mb.m_Awoken && !mb.m_Destroyed) CallMessage(mb, "OnDestroy");
				}
			Transform parent = go.m_Transform.m_Parent;
			if (!ReferenceEquals(parent, null)) parent.m_Children.Remove(go.m_Transform);
			foreach (GameObject g in all)
			{
				g.m_Destroyed = true;
				foreach (Component c in g.m_Components) c.m_Destroyed = true;
			}
		}

		static void Compact()
		{
			s_Objects.RemoveAll(g => g.m_Destroyed);
			s_Behaviours.RemoveAll(b => b.m_Destroyed);
			s_Tickers.RemoveAll(c => c.m_Destroyed);
			s_Routines.RemoveAll(r => r.done || r.owner.m_Destroyed);
		}

		// ---------------------------------------------------------------- scenes

		sealed class PendingAsync
		{
			internal AsyncOperation op;
			internal int index;
			internal int frame;
		}

		internal static int SceneIndex(string name)
		{
			for (int i = 0; i < s_Scenes.Count; i++) if (s_Scenes[i].Key == name) return i;
			Write("Error: Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
			return -1;
		}

		internal static bool SceneExists(int index)
		{
			if (index >= 0 && index < s_Scenes.Count) return true;
			Write("Error: Scene with build index " + index + " couldn't be loaded because it has not been added to the build settings.");
			return false;
		}

		// The host's LoadScene loads at once between frames; the game's Application.LoadLevel (always) and any load asked
		// for during a frame complete at the end of the frame (the next one when asked between frames, e.g. from a click).
		internal static void RequestLoad(int index, bool fromGame)
		{
			if (!SceneExists(index)) return;
			if (s_InFrame || fromGame) s_PendingLoad = index;
			else DoLoad(index);
		}

		internal static AsyncOperation RequestLoadAsync(int index)
		{
			AsyncOperation op = new AsyncOperation();
			if (!SceneExists(index)) return null;
			s_AsyncLoads.Add(new PendingAsync { op = op, index = index, frame = s_Frame });
			return op;
		}

		static void DoLoad(int index)
		{
			List<GameObject> roots = new List<GameObject>();
			foreach (GameObject go in LiveObjects())
				if (!go.m_Prefab && ReferenceEquals(go.m_Transform.m_Parent, null) && !go.m_DontDestroy
					&& (go.hideFlags & HideFlags.DontSave) != HideFlags.DontSave) roots.Add(go);
			foreach (GameObject go in roots) DestroyNow(go);
			s_LoadedLevelName = s_Scenes[index].Key;
			s_DeferDepth++;
			try { s_Scenes[index].Value(); }
			catch (Exception e) { LogException(e); }
			finally { EndDefer(); }
			Compact();
		}

		// ---------------------------------------------------------------- assets

		internal static Object FindAsset(string path)
		{
			Object o;
			if (s_Assets.TryGetValue(path, out o)) return Object.IsNull(o) ? null : o;
			if (s_FileAssets.TryGetValue(path, out o)) return o;
			// Only these five extensions become a TextAsset, read from disk. Unity also imports
			// other text files as TextAssets, such as .html, .htm, .yaml and .fnt.
			foreach (string ext in new[] { ".txt", ".json", ".xml", ".bytes", ".csv" })
			{
				string file = Path.Combine(ResourcesFolder, path + ext);
				if (!File.Exists(file)) continue;
				TextAsset ta = new TextAsset(File.ReadAllText(file));
				ta.name = Path.GetFileName(path);
				s_FileAssets[path] = ta;
				return ta;
			}
			return null;
		}

		// ---------------------------------------------------------------- input

		static void UpdateInput()
		{
			s_Down = s_Held && !s_PrevHeld;
			s_Up = !s_Held && s_PrevHeld;
			s_PrevHeld = s_Held;
			s_MouseDelta = s_MousePos - s_PrevMousePos;
			s_PrevMousePos = s_MousePos;
			s_KeysDown = s_PendingKeys;
			s_PendingKeys = new HashSet<KeyCode>();
		}

		internal static bool MouseHeld { get { return s_Held; } }
		internal static bool MouseDownThisFrame { get { return s_Down; } }
		internal static bool MouseUpThisFrame { get { return s_Up; } }
		internal static bool KeyDownThisFrame(KeyCode k) { return s_KeysDown.Contains(k); }

		internal static float Axis(string name)
		{
			float v;
			if (s_Axes.TryGetValue(name, out v)) return v;
			if (name == "Mouse X") return s_MouseDelta.x * 0.1f;
			if (name == "Mouse Y") return s_MouseDelta.y * 0.1f;
			return 0f;
		}
	}
}
