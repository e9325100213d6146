// Stand-in for Unity (UnityEngine): the copy behind Object.Instantiate — a deep clone of a hierarchy with its components,
// where references that point inside the copied hierarchy are pointed at the copies, as Unity's Instantiate does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

#pragma warning disable SYSLIB0050

namespace UnityEngine
{
	internal static class Cloner
	{
		internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
		{
			if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject srcGo = original as GameObject;
			if (ReferenceEquals(srcGo, null) && original is Component) srcGo = ((Component)original).m_GameObject;
			if (ReferenceEquals(srcGo, null))
			{
				Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
				CopyFields(original, copy, new Dictionary<Object, Object>());
				copy.m_Name = original.m_Name + "(Clone)";
				return copy;
			}

			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
			EngineHost.BeginDefer();
			GameObject clone;
			try
			{
				clone = CloneObject(srcGo, map, pairs);
				clone.m_Name = srcGo.m_Name + "(Clone)";
				Transform t = clone.m_Transform;
				if (position.HasValue) t.m_LocalPosition = position.Value;
				else t.m_LocalPosition = srcGo.m_Transform.position;
				if (rotation.HasValue) t.localRotation = rotation.Value;
				else t.localRotation = srcGo.m_Transform.rotation;
				foreach (KeyValuePair<Component, Component> p in pairs) CopyFields(p.Key, p.Value, map);
			}
			finally
			{
				EngineHost.EndDefer();
			}
			return map[original];
		}

		static GameObject CloneObject(GameObject src, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			GameObject go = new GameObject(src.m_Name, src.m_Transform.GetType(), true);
			go.m_ActiveSelf = src.m_ActiveSelf;
			go.m_Tag = src.m_Tag;
			go.layer = src.layer;
			go.hideFlags = src.hideFlags;
			go.m_Transform.CopyFrom(src.m_Transform);
			map[src] = go;
			map[src.m_Transform] = go.m_Transform;
			List<Component> added = new List<Component>();
			foreach (Component c in src.m_Components)
			{
				if (c is Transform || c.m_Destroyed) continue;
				Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.m_GameObject = go;
				go.m_Components.Add(copy);
				map[c] = copy;
				pairs.Add(new KeyValuePair<Component, Component>(c, copy));
				added.Add(copy);
			}
			foreach (Transform child in src.m_Transform.m_Children)
			{
				GameObject cc = CloneObject(child.m_GameObject, map, pairs);
				cc.m_Transform.m_Parent = go.m_Transform;
				go.m_Transform.m_Children.Add(cc.m_Transform);
			}
			// Registered after the fields are copied (Awake is held back until EndDefer).
			foreach (Component copy in added) EngineHost.ComponentAdded(copy, true);
			return go;
		}

		// Unity's serialization rule: public or [SerializeField] instance fields, not [NonSerialized].
		static IEnumerable<FieldInfo> SerializedFields(Type type)
		{
			for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || (f.Attributes & FieldAttributes.NotSerialized) != 0) continue;
					if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) continue;
					yield return f;
				}
		}

		internal static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
		{
			foreach (FieldInfo f in SerializedFields(src.GetType()))
			{
				object v = f.GetValue(src);
				bool ok;
				object copy = CopyValue(v, f.FieldType, map, 0, out ok);
				if (ok) f.SetValue(dst, copy);
			}
		}

		static object CopyValue(object v, Type declared, Dictionary<Object, Object> map, int depth, out bool ok)
		{
			ok = true;
			// A null field stays null in the clone, whereas Unity's serializer keeps no null for a
			// field whose type is a [Serializable] class or a list and gives the clone an empty
			// instance instead.
			if (v == null) return null;
			Object uo = v as Object;
			if (!ReferenceEquals(uo, null))
			{
				Object mapped;
				return map.TryGetValue(uo, out mapped) ? mapped : uo;
			}
			Type t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal)) return v;
			if (t.IsValueType) return v;
			if (t.IsArray)
			{
				Array a = (Array)v;
				if (a.Rank != 1) { ok = false; return null; }
				Array copy = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++)
				{
					bool eok;
					object e = CopyValue(a.GetValue(i), t.GetElementType(), map, depth + 1, out eok);
					if (eok) copy.SetValue(e, i);
				}
				return copy;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList list = (IList)v;
				IList copy = (IList)Activator.CreateInstance(t);
				Type et = t.GetGenericArguments()[0];
				foreach (object e in list)
				{
					bool eok;
					object ec = CopyValue(e, et, map, depth + 1, out eok);
					copy.Add(eok ? ec : null);
				}
				return copy;
			}
			if (t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t) && depth < 8
				&& t.Assembly != typeof(object).Assembly && !t.Assembly.GetName().Name.StartsWith("System"))
			{
				object copy;
				try { copy = Activator.CreateInstance(t, true); }
				catch (MissingMethodException) { ok = false; return null; }
				CopyFields(v, copy, map);
				return copy;
			}
			// Not serializable by Unity (dictionaries, ArrayList, delegates, plain classes): the clone keeps its own initial value.
			ok = false;
			return null;
		}
	}
}
