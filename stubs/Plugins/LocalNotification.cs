// Stand-in for the Android local-notification plugin (LocalNotification): the device keeps what is scheduled, with its delay, and sends nothing.
using System.Collections.Generic;
using UnityEngine;

public class LocalNotification
{
	public enum NotificationExecuteMode
	{
		Inexact
	}

	public class Scheduled
	{
		public int Id;
		public long DelaySeconds;
		public string Title;
		public string Message;
	}

	/// <summary>The notifications waiting on the device, in the order they were scheduled.</summary>
	public static List<Scheduled> Pending = new List<Scheduled>();

	static LocalNotification()
	{
		EngineHost.OnReset += () => Pending.Clear();
	}

	/// <summary>Schedules a notification; one already waiting with the same id is replaced.</summary>
	public static void SendNotification(int id, long delay, string title, string message, Color32 bgColor, bool sound = true, bool vibrate = true, bool lights = true, string bigIcon = "", NotificationExecuteMode executeMode = NotificationExecuteMode.Inexact)
	{
		CancelNotification(id);
		Scheduled n = new Scheduled();
		n.Id = id;
		n.DelaySeconds = delay;
		n.Title = title;
		n.Message = message;
		Pending.Add(n);
	}

	public static void CancelNotification(int id)
	{
		Pending.RemoveAll(n => n.Id == id);
	}
}
