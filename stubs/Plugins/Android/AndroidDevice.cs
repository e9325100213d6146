// Stand-in for the Android activity behind com.unity3d.player.UnityPlayer.currentActivity (the phone SDKs: billing, ads, sign-in, analytics), answering as UnitySendMessage does.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Answers the calls of Aux_UnityAndroid through its callbacks, one frame later, as a phone with these services does:
/// billing answers onIapCancel (unpaid) unless a test called PayNextPurchase; a rewarded video plays only when a test
/// set VideoReady; interstitials, banners, icons and "more games" show nothing; sign-in is a local account;
/// analytics calls are only recorded in Calls.
/// </summary>
public class AndroidDevice : AndroidJavaObject
{
	public const string ActivityField = "com.unity3d.player.UnityPlayer.currentActivity";

	public static bool VideoReady;
	public static List<string> Calls = new List<string>();

	private static bool m_payNext;
	private static string m_deviceAccount;
	private static string m_account;

	[System.Runtime.CompilerServices.ModuleInitializer]
	internal static void Register()
	{
		EngineHost.OnReset += Reset;
		Reset();
	}

	/// <summary>A fresh phone: no video, no pending payment, nobody signed in, nothing recorded.</summary>
	public static void Reset()
	{
		VideoReady = false;
		Calls.Clear();
		m_payNext = false;
		m_deviceAccount = "local-" + System.Guid.NewGuid().ToString("N").Substring(0, 12);
		m_account = null;
		AndroidJavaClass.StaticFields[ActivityField] = new AndroidDevice();
	}

	/// <summary>The next purchase is paid (answers onIapOk), once.</summary>
	public static void PayNextPurchase()
	{
		m_payNext = true;
	}

	public override void Call(string methodName, params object[] args)
	{
		Record(methodName, args);
		switch (methodName)
		{
			case "iapBuy":
				string product = (string)args[0];
				if (m_payNext)
				{
					m_payNext = false;
					Send("onIapOk", product);
				}
				else
				{
					Send("onIapCancel", product);
				}
				break;
			case "showAdVideo":
				if (VideoReady)
				{
					// The video is shown this frame and has been watched to its end by the next.
					Send("onAdVideoShown", string.Empty);
					EngineHost.Post(() =>
					{
						Send("onAdVideoRewarded", string.Empty);
						Send("onAdVideoClosed", string.Empty);
					});
				}
				else
				{
					Send("onAdVideoNotFound", string.Empty);
				}
				break;
			case "FBLogin":
				// The phone's own local account stands in for the social sign-in.
				m_account = m_deviceAccount;
				Send("SetPlayerFacebookID", m_account);
				Send("onFacebookLoggedin", null);
				break;
			case "FBLogOut":
				m_account = null;
				break;
			case "appExit":
				Application.Quit();
				break;
		}
	}

	public override ReturnType Call<ReturnType>(string methodName, params object[] args)
	{
		Record(methodName, args);
		object answer = null;
		switch (methodName)
		{
			case "hasAdVideo":
				answer = VideoReady;
				break;
			case "isFBLoggedIn":
				answer = m_account != null;
				break;
			case "showAdInter":
			case "showAdIcon":
			case "hasAdMore":
				// Nothing to show: no interstitial, icon or "more games" ad is loaded.
				answer = false;
				break;
			case "getAdIconKeepRatio":
				// No icon ad, so no aspect ratio to keep.
				answer = 0f;
				break;
		}
		return answer == null ? default(ReturnType) : (ReturnType)answer;
	}

	private static void Record(string methodName, object[] args)
	{
		Calls.Add(methodName + "(" + string.Join(",", args) + ")");
	}

	/// <summary>UnitySendMessage("Aux_UnityAndroid", name, arg), delivered at the start of the next frame.</summary>
	private static void Send(string name, string arg)
	{
		EngineHost.Post(() =>
		{
			GameObject go = GameObject.Find("Aux_UnityAndroid");
			if (go == null)
			{
				return;
			}
			if (arg == null)
			{
				go.SendMessage(name);
			}
			else
			{
				go.SendMessage(name, arg);
			}
		});
	}
}
