/*
 * Schedules and cancels local notifications through LocalNotification from a lazily created
 * singleton whose GameObject survives scene loads. Each kind uses a fixed ID (1 full heart, 2 free
 * spin, 3 special offer, 4 come back), which notification_cancel takes to remove it; all four
 * share colour, icon and inexact timing.
 */
using UnityEngine;


public class NotificationManager : MonoBehaviour {
	static NotificationManager instance=null;


	public static NotificationManager GetInstance ()
	{
		// The GameObject is created and kept across scenes only on the first call.
		if (instance == null) 
		{
			var go = new GameObject("Notification");

			DontDestroyOnLoad (go);
			instance = go.AddComponent<NotificationManager> ();
	
		}
		return instance;
	}
	
	public void notification_full_heart(int DelayInSecs)
	{//dismiss app 的时候发出
		LocalNotification.SendNotification (1, DelayInSecs, "FULL HEART", "Get ready? Time for next challenge",new Color32(0xff, 0x44, 0x44, 255),true,true,true, "app_icon", LocalNotification.NotificationExecuteMode.Inexact);
	}
	public void notification_free_spin(int DelayInSecs)
	{
		LocalNotification.SendNotification (2, DelayInSecs, "FREE SPIN", "Free Spin!Don't miss your Daily Bonus",new Color32(0xff, 0x44, 0x44, 255),true,true,true, "app_icon", LocalNotification.NotificationExecuteMode.Inexact);
	}
	public void notification_special_offer(int DelayInSecs)
	{
		LocalNotification.SendNotification (3, DelayInSecs, "SPECIAL OFFER ENDS SOON", "Only 20 mins left for the 50% off special offer",new Color32(0xff, 0x44, 0x44, 255),true,true,true, "app_icon", LocalNotification.NotificationExecuteMode.Inexact);
	}

	public void notification_come_back()
	{
		// 24*3600*2 = 172800 seconds; unlike the other three, this delay is fixed rather than
		// passed in.
		long DelayInSecs=24*3600*2;//2 days
		LocalNotification.SendNotification (4, DelayInSecs, "DON'T BE LATE", "Our Magical Party is Waiting for You !",new Color32(0xff, 0x44, 0x44, 255),true,true,true, "app_icon", LocalNotification.NotificationExecuteMode.Inexact);
	}

	public void notification_cancel(int ID)
	{
		LocalNotification.CancelNotification (ID);
	}
}
