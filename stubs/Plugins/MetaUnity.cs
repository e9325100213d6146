// Stand-in for MetaUnity, the iOS publisher-SDK bridge (reached only when Aux_UnityAndroid.Is4Ios is set): no ads, requests recorded.
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

public class MetaUnity
{
	private static MetaUnity m_instance;

	/// <summary>Every invokeMeta request as "code:json", in order.</summary>
	public List<string> Invoked = new List<string>();

	static MetaUnity()
	{
		EngineHost.OnReset += () => m_instance = null;
	}

	public static MetaUnity GetInstance()
	{
		if (m_instance == null)
		{
			m_instance = new MetaUnity();
		}
		return m_instance;
	}

	/// <summary>Whether an ad of that kind is loaded: this bridge loads none.</summary>
	public bool IfHasAds(int adType)
	{
		return false;
	}

	public void invokeMeta(int code, string json)
	{
		Invoked.Add(code + ":" + json);
	}

	/// <summary>A JSON object from alternating keys and values: JsonStr("x", 1, "page", "main") gives {"x":1,"page":"main"}.</summary>
	public static string JsonStr(params object[] keyValues)
	{
		Dictionary<string, object> obj = new Dictionary<string, object>();
		for (int i = 0; i + 1 < keyValues.Length; i += 2)
		{
			obj[keyValues[i].ToString()] = keyValues[i + 1];
		}
		return JsonSerializer.Serialize(obj);
	}
}
