// Stand-in for Unity (UnityEngine): Object (with Unity's "fake null" for destroyed objects), Instantiate/Destroy, ScriptableObject and the serialization attributes.
// Instantiate copies, as Unity's serializer does, the public and [SerializeField] instance fields (not [NonSerialized], not static)
// of every component; runtime state kept in other fields starts fresh in the clone (field initializers run).
using System;

namespace UnityEngine
{
	public enum HideFlags
	{
		None = 0,
		HideInHierarchy = 1,
		HideInInspector = 2,
		DontSaveInEditor = 4,
		NotEditable = 8,
		DontSaveInBuild = 16,
		DontUnloadUnusedAsset = 32,
		DontSave = 52,
		HideAndDontSave = 61
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute { }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}

	public class Object
	{
		internal string m_Name = "";
		internal bool m_Destroyed;
		internal bool m_DestroyQueued;
		static int s_NextId;
		readonly int m_Id = ++s_NextId;

		public HideFlags hideFlags { get; set; }

		/// <summary>
		/// A destroyed object still reports its name here, while Unity throws when the name is
		/// read.
		/// </summary>
		public string name
		{
			get
			{
				Component c = this as Component;
				if (c != null && !ReferenceEquals(c.m_GameObject, null)) return c.m_GameObject.m_Name;
				return m_Name;
			}
			set
			{
				Component c = this as Component;
				if (c != null && !ReferenceEquals(c.m_GameObject, null)) c.m_GameObject.m_Name = value;
				else m_Name = value;
			}
		}

		internal static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.m_Destroyed; }

		public static bool operator ==(Object x, Object y)
		{
			bool xn = IsNull(x), yn = IsNull(y);
			if (xn || yn) return xn && yn;
			return ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y) { return !(x == y); }

		public static implicit operator bool(Object exists) { return !IsNull(exists); }

		/// <summary>
		/// Two distinct destroyed objects are unequal here. Unity's Equals counts them equal, as
		/// its == does.
		/// </summary>
		public override bool Equals(object other)
		{
			if (other == null) return m_Destroyed;
			return ReferenceEquals(this, other);
		}

		public override int GetHashCode() { return m_Id; }

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		public static Object Instantiate(Object original) { return Cloner.Instantiate(original, null, null); }

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Cloner.Instantiate(original, position, rotation); }

		public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Instantiate(original, null, null); }

		public static void Destroy(Object obj) { EngineHost.QueueDestroy(obj, 0f); }

		public static void Destroy(Object obj, float t) { EngineHost.QueueDestroy(obj, t); }

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject;
			if (ReferenceEquals(go, null) && target is Component) go = ((Component)target).gameObject;
			if (IsNull(go)) return;
			if (!ReferenceEquals(go.m_Transform.m_Parent, null))
			{
				EngineHost.Write("Warning: DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
				return;
			}
			go.m_DontDestroy = true;
		}

		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }

		public static Object FindObjectOfType(Type type)
		{
			foreach (Object o in EngineHost.FindObjects(type)) return o;
			return null;
		}
	}

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }

		public static ScriptableObject CreateInstance(Type type)
		{
			ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
			EngineHost.CallMessage(so, "Awake");
			EngineHost.CallMessage(so, "OnEnable");
			return so;
		}
	}

	public class UnityException : Exception
	{
		public UnityException() { }
		public UnityException(string message) : base(message) { }
		public UnityException(string message, Exception innerException) : base(message, innerException) { }
	}

	public class TrackedReference
	{
		public static implicit operator bool(TrackedReference exists) { return !ReferenceEquals(exists, null); }
	}
}
