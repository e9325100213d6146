// Stand-in for Unity (UnityEngine): Transform and RectTransform — the hierarchy, '/' path lookups and local/world position, rotation and scale.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Keeps the hierarchy as a parent reference plus an ordered child list, and computes world
	/// position, rotation and scale on demand by walking up the parent chain from the local values.
	/// SetParent reads the world values before relinking and, when asked, writes them back against
	/// the new parent, then reports any change in active state through EngineHost. Find follows a
	/// '/' path one child name at a time. ReplaceWithRect moves the local values, parent, children
	/// and component slot over to a new RectTransform and marks the old one destroyed.
	/// </summary>
	public class Transform : Component, IEnumerable
	{
		internal Vector3 m_LocalPosition;
		internal Quaternion m_LocalRotation = Quaternion.identity;
		internal Vector3 m_LocalScale = Vector3.one;
		internal Transform m_Parent;
		internal List<Transform> m_Children = new List<Transform>();

		internal Transform() { }

		public Vector3 localPosition
		{
			get { return m_LocalPosition; }
			set { m_LocalPosition = value; }
		}

		public Quaternion localRotation
		{
			get { return m_LocalRotation; }
			set { m_LocalRotation = Quaternion.Normalize(value); }
		}

		public Vector3 localScale
		{
			get { return m_LocalScale; }
			set { m_LocalScale = value; }
		}

		public Vector3 localEulerAngles
		{
			get { return m_LocalRotation.eulerAngles; }
			set { m_LocalRotation = Quaternion.Euler(value); }
		}

		public Vector3 position
		{
			get { return ReferenceEquals(m_Parent, null) ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition); }
			set { m_LocalPosition = ReferenceEquals(m_Parent, null) ? value : m_Parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return ReferenceEquals(m_Parent, null) ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
			set { localRotation = ReferenceEquals(m_Parent, null) ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Vector3 lossyScale
		{
			get { return ReferenceEquals(m_Parent, null) ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale); }
		}

		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 v = m_LocalPosition + m_LocalRotation * Vector3.Scale(m_LocalScale, p);
			return ReferenceEquals(m_Parent, null) ? v : m_Parent.TransformPoint(v);
		}

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 v = ReferenceEquals(m_Parent, null) ? p : m_Parent.InverseTransformPoint(p);
			v = Quaternion.Inverse(m_LocalRotation) * (v - m_LocalPosition);
			return Divide(v, m_LocalScale);
		}

		internal static Vector3 Divide(Vector3 a, Vector3 b)
		{
			return new Vector3(b.x == 0f ? 0f : a.x / b.x, b.y == 0f ? 0f : a.y / b.y, b.z == 0f ? 0f : a.z / b.z);
		}

		public Transform parent
		{
			get { return m_Parent; }
			set { SetParent(value, true); }
		}

		public void SetParent(Transform parent) { SetParent(parent, true); }

		public void SetParent(Transform parent, bool worldPositionStays)
		{
			if (ReferenceEquals(parent, m_Parent)) return;
			for (Transform t = parent; !ReferenceEquals(t, null); t = t.m_Parent)
				if (ReferenceEquals(t, this))
				{
					EngineHost.Write("Error: cannot make '" + name + "' a child of its own descendant.");
					return;
				}
			Vector3 wp = position;
			Quaternion wr = rotation;
			Vector3 ws = lossyScale;
			bool wasActive = m_GameObject.activeInHierarchy;
			if (!ReferenceEquals(m_Parent, null)) m_Parent.m_Children.Remove(this);
			m_Parent = parent;
			if (!ReferenceEquals(parent, null))
			{
				parent.m_Children.Add(this);
				if (parent.m_GameObject.m_Prefab != m_GameObject.m_Prefab) EngineHost.SetPrefab(m_GameObject, parent.m_GameObject.m_Prefab);
			}
			if (worldPositionStays)
			{
				position = wp;
				rotation = wr;
				m_LocalScale = ReferenceEquals(parent, null) ? ws : Divide(ws, parent.lossyScale);
			}
			bool nowActive = m_GameObject.activeInHierarchy;
			if (wasActive != nowActive) EngineHost.HierarchyActiveChanged(m_GameObject, nowActive);
		}

		public Transform root
		{
			get
			{
				Transform t = this;
				while (!ReferenceEquals(t.m_Parent, null)) t = t.m_Parent;
				return t;
			}
		}

		public int childCount { get { return m_Children.Count; } }

		public Transform GetChild(int index) { return m_Children[index]; }

		// A child name, or a '/' path of child names; inactive children are found too.
		public Transform Find(string name)
		{
			if (name == null) return null;
			Transform t = this;
			foreach (string part in name.Split('/'))
			{
				if (part.Length == 0) continue;
				Transform next = null;
				foreach (Transform c in t.m_Children)
					if (c.m_GameObject.m_Name == part) { next = c; break; }
				if (ReferenceEquals(next, null)) return null;
				t = next;
			}
			return t;
		}

		public Transform FindChild(string name) { return Find(name); }

		public IEnumerator GetEnumerator() { return m_Children.ToArray().GetEnumerator(); }

		internal RectTransform ReplaceWithRect()
		{
			RectTransform rt = new RectTransform();
			rt.m_GameObject = m_GameObject;
			rt.m_LocalPosition = m_LocalPosition;
			rt.m_LocalRotation = m_LocalRotation;
			rt.m_LocalScale = m_LocalScale;
			rt.m_Parent = m_Parent;
			rt.m_Children = m_Children;
			foreach (Transform c in m_Children) c.m_Parent = rt;
			if (!ReferenceEquals(m_Parent, null)) m_Parent.m_Children[m_Parent.m_Children.IndexOf(this)] = rt;
			m_GameObject.m_Components[m_GameObject.m_Components.IndexOf(this)] = rt;
			m_GameObject.m_Transform = rt;
			m_Children = new List<Transform>();
			m_Parent = null;
			m_Destroyed = true;
			return rt;
		}

		internal virtual void CopyFrom(Transform src)
		{
			m_LocalPosition = src.m_LocalPosition;
			m_LocalRotation = src.m_LocalRotation;
			m_LocalScale = src.m_LocalScale;
		}
	}

	// anchoredPosition is the local position's x/y (anchors and pivot at the centre, as the game's UI uses them).
	public sealed class RectTransform : Transform
	{
		internal Vector2 m_SizeDelta = new Vector2(100f, 100f);

		internal RectTransform() { }

		public Vector2 anchoredPosition
		{
			get { return new Vector2(m_LocalPosition.x, m_LocalPosition.y); }
			set { m_LocalPosition = new Vector3(value.x, value.y, m_LocalPosition.z); }
		}

		public Vector2 sizeDelta
		{
			get { return m_SizeDelta; }
			set { m_SizeDelta = value; }
		}

		internal override void CopyFrom(Transform src)
		{
			base.CopyFrom(src);
			RectTransform r = src as RectTransform;
			if (r == null) return;
			m_SizeDelta = r.m_SizeDelta;
		}
	}
}
