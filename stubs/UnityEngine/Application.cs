// Stand-in for Unity (UnityEngine): Application, Time, Screen, Debug, Input, PlayerPrefs, Resources and WWW, read from and written to EngineHost's world.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		WindowsEditor = 7,
		Android = 11
	}

	public sealed class Application
	{
		internal static int s_TargetFrameRate = -1;

		/// <summary>
		/// Always reports Android, unlike Unity, which reports the platform the player actually
		/// runs on, so a check for WindowsEditor is never true here.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static string persistentDataPath { get { return EngineHost.s_PersistentPath; } }
		/// <summary>
		/// The folder of the running program with any trailing slash trimmed, unlike Unity, whose
		/// dataPath points at the game's own data folder on the device.
		/// </summary>
		public static string dataPath { get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); } }
		public static string version { get { return EngineHost.Version; } }

		public static int targetFrameRate
		{
			get { return s_TargetFrameRate; }
			set { s_TargetFrameRate = value; }
		}

		public static string loadedLevelName { get { return EngineHost.s_LoadedLevelName; } }

		public static void LoadLevel(int index) { EngineHost.RequestLoad(index, true); }

		public static void LoadLevel(string name)
		{
			int i = EngineHost.SceneIndex(name);
			if (i >= 0) EngineHost.RequestLoad(i, true);
		}

		public static AsyncOperation LoadLevelAsync(int index) { return EngineHost.RequestLoadAsync(index); }

		public static AsyncOperation LoadLevelAsync(string levelName)
		{
			int i = EngineHost.SceneIndex(levelName);
			return i >= 0 ? EngineHost.RequestLoadAsync(i) : null;
		}

		/// <summary>
		/// Only writes the URL to the host log, where Unity would hand it to the system to open.
		/// </summary>
		public static void OpenURL(string url) { EngineHost.Write("Application.OpenURL: " + url); }

		public static void Quit() { EngineHost.QuitRequested = true; }
	}

	public sealed class Time
	{
		public static float deltaTime { get { return EngineHost.FrameTime; } }
		public static float time { get { return (float)EngineHost.s_Time; } }
		/// <summary>
		/// Reads the same frame clock as time, unlike Unity, where realtimeSinceStartup is real
		/// elapsed time that also moves within a frame.
		/// </summary>
		public static float realtimeSinceStartup { get { return (float)EngineHost.s_Time; } }
	}

	public sealed class Screen
	{
		/// <summary>
		/// A fixed portrait size of 1080 by 1920, unlike Unity, which reports the actual display;
		/// the Camera conversions in Components.cs depend on these numbers.
		/// </summary>
		public static int width { get { return 1080; } }
		public static int height { get { return 1920; } }
	}

	public interface ILogger
	{
		bool logEnabled { get; set; }
	}

	public class Logger : ILogger
	{
		public bool logEnabled { get; set; }
		public Logger() { logEnabled = true; }
	}

	public sealed class Debug
	{
		internal static readonly Logger s_Logger = new Logger();

		public static ILogger logger { get { return s_Logger; } }

		static string Text(object message) { return message == null ? "Null" : message.ToString(); }

		public static void Log(object message) { if (s_Logger.logEnabled) EngineHost.Write(Text(message)); }
		public static void Log(object message, Object context) { Log(message); }
	}

	public enum KeyCode
	{
		None = 0,
		Backspace = 8,
		Tab = 9,
		Return = 13,
		Escape = 27,
		Space = 32,
		Alpha0 = 48, Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, Alpha4 = 52, Alpha5 = 53, Alpha6 = 54, Alpha7 = 55, Alpha8 = 56, Alpha9 = 57,
		A = 97, B = 98, C = 99, D = 100, E = 101, F = 102, G = 103, H = 104, I = 105, J = 106, K = 107, L = 108, M = 109,
		N = 110, O = 111, P = 112, Q = 113, R = 114, S = 115, T = 116, U = 117, V = 118, W = 119, X = 120, Y = 121, Z = 122,
		UpArrow = 273,
		DownArrow = 274,
		RightArrow = 275,
		LeftArrow = 276,
		Menu = 319,
		Mouse0 = 323
	}

	public sealed class Input
	{
		public static Vector3 mousePosition { get { return EngineHost.MousePosition; } }
		/// <summary>
		/// Only button 0 can ever read as held, pressed or released, while Unity also reports the
		/// right and middle buttons.
		/// </summary>
		public static bool GetMouseButton(int button) { return button == 0 && EngineHost.MouseHeld; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && EngineHost.MouseDownThisFrame; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && EngineHost.MouseUpThisFrame; }
		public static bool GetKeyDown(KeyCode key) { return EngineHost.KeyDownThisFrame(key); }
		public static float GetAxis(string axisName) { return EngineHost.Axis(axisName); }
	}

	// Kept in "PlayerPrefs.txt" under Application.persistentDataPath, one "kind<TAB>key<TAB>value" line per key, written on every change.
	public sealed class PlayerPrefs
	{
		static readonly Dictionary<string, object> s_Values = new Dictionary<string, object>();

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

		internal static void Reload()
		{
			s_Values.Clear();
			if (!File.Exists(FilePath)) return;
			foreach (string line in File.ReadAllLines(FilePath))
			{
				string[] parts = line.Split('\t');
				if (parts.Length != 3) continue;
				string key = Uri.UnescapeDataString(parts[1]);
				string value = Uri.UnescapeDataString(parts[2]);
				if (parts[0] == "i") s_Values[key] = int.Parse(value, CultureInfo.InvariantCulture);
				else if (parts[0] == "f") s_Values[key] = float.Parse(value, CultureInfo.InvariantCulture);
				else s_Values[key] = value;
			}
		}

		public static void Save()
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, object> p in s_Values)
			{
				string kind = p.Value is int ? "i" : p.Value is float ? "f" : "s";
				string value = p.Value is float ? ((float)p.Value).ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(p.Value, CultureInfo.InvariantCulture);
				sb.Append(kind).Append('\t').Append(Uri.EscapeDataString(p.Key)).Append('\t').Append(Uri.EscapeDataString(value)).Append('\n');
			}
			File.WriteAllText(FilePath, sb.ToString());
		}

		static void Set(string key, object value)
		{
			s_Values[key] = value;
			Save();
		}

		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value ?? ""); }

		public static int GetInt(string key, int defaultValue)
		{
			object v;
			return s_Values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue;
		}

		public static float GetFloat(string key, float defaultValue)
		{
			object v;
			return s_Values.TryGetValue(key, out v) && v is float ? (float)v : defaultValue;
		}

		public static string GetString(string key, string defaultValue)
		{
			object v;
			return s_Values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue;
		}

	}

	public sealed class Resources
	{
		public static Object Load(string path) { return EngineHost.FindAsset(path); }

		public static Object Load(string path, Type systemTypeInstance) { return Convert(EngineHost.FindAsset(path), systemTypeInstance); }

		public static T Load<T>(string path) where T : Object { return (T)Convert(EngineHost.FindAsset(path), typeof(T)); }

		static Object Convert(Object o, Type type)
		{
			if (Object.IsNull(o)) return null;
			if (type.IsInstanceOfType(o)) return o;
			GameObject go = o as GameObject;
			if (go == null && o is Component) go = ((Component)o).gameObject;
			if (go != null && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
			if (go != null && type == typeof(GameObject)) return go;
			return null;
		}
	}

	// There is no network here: every request fails at once and, as Unity's does on a failed
	// request, still hands back a small blank placeholder texture.
	public sealed class WWW
	{
		public WWW(string url) { }

		public Texture2D texture { get { return new Texture2D(8, 8); } }
	}
}
