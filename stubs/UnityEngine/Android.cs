// Stand-in for Unity (UnityEngine): AndroidJavaObject / AndroidJavaClass, the Java bridge. There is no Java here: the device
// stand-in (stubs/Plugins/Android) derives from AndroidJavaObject and puts itself into AndroidJavaClass.StaticFields.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class AndroidJavaObject
	{
		public virtual void Call(string methodName, params object[] args) { }

		public virtual ReturnType Call<ReturnType>(string methodName, params object[] args) { return default(ReturnType); }

		public virtual FieldType GetStatic<FieldType>(string fieldName) { return default(FieldType); }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		// Static fields of the Java classes, keyed "className.fieldName".
		public static readonly Dictionary<string, object> StaticFields = new Dictionary<string, object>();

		readonly string m_ClassName;

		public AndroidJavaClass(string className) { m_ClassName = className; }

		public override FieldType GetStatic<FieldType>(string fieldName)
		{
			object v;
			if (StaticFields.TryGetValue(m_ClassName + "." + fieldName, out v) && v is FieldType) return (FieldType)v;
			return default(FieldType);
		}
	}
}
