// Stand-in for Unity (UnityEngine): GameObject with its name, tag, active state, components, Find and SendMessage.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

	public sealed class GameObject : Object
	{
		internal Transform m_Transform;
		internal readonly List<Component> m_Components = new List<Component>();
		internal bool m_ActiveSelf = true;
		internal string m_Tag = "Untagged";
		internal bool m_Prefab;
		internal bool m_DontDestroy;
		/// <summary>
		/// Any int is stored here as given, while Unity's layer property accepts only 0 to 31 and
		/// logs an error for any other value.
		/// </summary>
		public int layer;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name) : this(name, typeof(Transform), true) { }

		public GameObject(string name, params Type[] components) : this(name, typeof(Transform), true)
		{
			foreach (Type t in components) AddComponent(t);
		}

		internal GameObject(string name, Type transformType, bool withTransformType)
		{
			m_Name = name;
			m_Transform = (Transform)Activator.CreateInstance(transformType, true);
			m_Transform.m_GameObject = this;
			m_Components.Add(m_Transform);
			EngineHost.RegisterObject(this);
		}

		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return m_Transform; } }

		public string tag
		{
			get { return m_Tag; }
			// Any string is accepted here and null becomes "Untagged", unlike Unity, where
			// assigning a tag that is not defined in the tag manager throws a UnityException.
			set { m_Tag = value ?? "Untagged"; }
		}

		public bool activeSelf { get { return m_ActiveSelf; } }

		// Active chain up to the root, ignoring whether this is a prefab asset.
		internal bool ActiveChain
		{
			get
			{
				for (Transform t = m_Transform; !ReferenceEquals(t, null); t = t.m_Parent)
					if (!t.m_GameObject.m_ActiveSelf) return false;
				return true;
			}
		}

		public bool activeInHierarchy { get { return !m_Prefab && !m_Destroyed && ActiveChain; } }

		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value) return;
			bool was = activeInHierarchy;
			m_ActiveSelf = value;
			bool now = activeInHierarchy;
			if (was != now) EngineHost.HierarchyActiveChanged(this, now);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type componentType)
		{
			foreach (RequireComponent rc in componentType.GetCustomAttributes(typeof(RequireComponent), true))
				if (rc.m_Type0 != null && GetComponent(rc.m_Type0) == null) AddComponent(rc.m_Type0);
			if (typeof(Transform).IsAssignableFrom(componentType))
			{
				if (componentType == typeof(RectTransform) && !(m_Transform is RectTransform)) return m_Transform.ReplaceWithRect();
				return componentType.IsInstanceOfType(m_Transform) ? m_Transform : null;
			}
			Component c = (Component)Activator.CreateInstance(componentType, true);
			c.m_GameObject = this;
			m_Components.Add(c);
			EngineHost.ComponentAdded(c, false);
			return c;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in m_Components) if (c is T) return (T)(object)c;
			return default(T);
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_Components) if (type.IsInstanceOfType(c)) return c;
			return null;
		}

		public T[] GetComponents<T>()
		{
			List<T> list = new List<T>();
			foreach (Component c in m_Components) if (c is T) list.Add((T)(object)c);
			return list.ToArray();
		}

		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			List<T> list = new List<T>();
			Collect(m_Transform, includeInactive, list, true);
			return list.Count > 0 ? list[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> list = new List<T>();
			Collect(m_Transform, includeInactive, list, false);
			return list.ToArray();
		}

		static bool Collect<T>(Transform t, bool includeInactive, List<T> list, bool firstOnly)
		{
			GameObject go = t.m_GameObject;
			if (!includeInactive && !go.ActiveChain) return false;
			foreach (Component c in go.m_Components)
				if (c is T) { list.Add((T)(object)c); if (firstOnly) return true; }
			foreach (Transform child in t.m_Children.ToArray())
				if (Collect(child, includeInactive, list, firstOnly)) return true;
			return false;
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }

		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			if (activeInHierarchy)
			{
				foreach (Component c in m_Components.ToArray())
				{
					if (!(c is MonoBehaviour) || c.m_Destroyed) continue;
					if (EngineHost.CallMessage(c, methodName, value)) received = true;
				}
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
				EngineHost.Write("Error: SendMessage " + methodName + " has no receiver!");
		}

		// A name, or a path with '/' (a leading '/' means from a root); active objects only.
		public static GameObject Find(string name)
		{
			if (name == null) return null;
			if (name.IndexOf('/') < 0)
			{
				foreach (GameObject go in EngineHost.LiveObjects())
					if (go.m_Name == name && go.activeInHierarchy) return go;
				return null;
			}
			bool fromRoot = name.StartsWith("/");
			string[] parts = name.Trim('/').Split('/');
			foreach (GameObject go in EngineHost.LiveObjects())
			{
				if (go.m_Name != parts[parts.Length - 1] || !go.activeInHierarchy) continue;
				Transform t = go.m_Transform;
				bool ok = true;
				for (int i = parts.Length - 2; i >= 0 && ok; i--)
				{
					t = t.m_Parent;
					ok = !ReferenceEquals(t, null) && t.m_GameObject.m_Name == parts[i];
				}
				if (ok && fromRoot && !ReferenceEquals(t.m_Parent, null)) ok = false;
				if (ok) return go;
			}
			return null;
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			// A tag that is not defined simply finds nothing in this stub, while Unity throws a
			// UnityException for it.
			foreach (GameObject go in EngineHost.LiveObjects())
				if (go.m_Tag == tag && go.activeInHierarchy) return go;
			return null;
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> list = new List<GameObject>();
			// As above, an undefined tag gives an empty array here, not Unity's exception.
			foreach (GameObject go in EngineHost.LiveObjects())
				if (go.m_Tag == tag && go.activeInHierarchy) list.Add(go);
			return list.ToArray();
		}
	}

	public class Component : Object
	{
		internal GameObject m_GameObject;

		public GameObject gameObject { get { return m_GameObject; } }
		public Transform transform { get { return ReferenceEquals(m_GameObject, null) ? null : m_GameObject.m_Transform; } }

		public string tag
		{
			get { return m_GameObject.tag; }
			set { m_GameObject.tag = value; }
		}

		public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
		public Component GetComponent(Type type) { return m_GameObject.GetComponent(type); }
		public T[] GetComponents<T>() { return m_GameObject.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return m_GameObject.GetComponentInChildren<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>() { return m_GameObject.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }

		public void SendMessage(string methodName) { m_GameObject.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { m_GameObject.SendMessage(methodName, value); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { m_GameObject.SendMessage(methodName, value, options); }

		// Engine hooks for the built-in components that need the frame clock (Animation, AudioSource) or a list (Camera).
		internal virtual void EngineTick(float dt) { }
		internal virtual bool Ticks { get { return false; } }
	}

	public class Behaviour : Component
	{
		[SerializeField] internal bool m_Enabled = true;

		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value) return;
				m_Enabled = value;
				EngineHost.BehaviourEnabledChanged(this);
			}
		}

		public bool isActiveAndEnabled { get { return m_Enabled && !ReferenceEquals(m_GameObject, null) && m_GameObject.activeInHierarchy; } }
	}
}
