/*
 * Schedules local reminder notifications when the app pauses or quits, and only after
 * initNotification has stored the ALLOW_NOTIFICATION flag in PlayerPrefs. Each pause or quit
 * clears earlier notifications and schedules three new ones, one per day, each with a random
 * message. Resuming clears them, and Awake clears any already shown.
 */
using System;
using UnityEngine;
using Simple_Utility_Template;

public class PushNotificationManager : Singleton_Template<PushNotificationManager> {

	private const int NOTIFICATION_DAYS = 3;
	/// <summary>
	/// 24 * 60 * 60 * 1000 = 86,400,000 ms; ids 1, 2 and 3 fire after one, two and three days.
	/// </summary>
	private const long NOTIFICATION_INTERVAL = 1 * 24 * 60 * 60 * 1000;//24 hours
	private readonly string[] DEFAULT_NOTIFICATION_LIST = { "I miss you. Come back please.", 
		"Time to relax a little bit. You earned it!", 
		"Let's give yourself some me-time!",
		"It's a good day ahead. Come and enjoy the game!",
		"Hello there~~",
		"Let's play a game."
	};

	void Awake(){
		LocalNotification.ClearNotifications();
	}

	public void initNotification(){
		PlayerPrefs.SetInt ("ALLOW_NOTIFICATION", 1);
		LoggerUtils.Log ("LEO - NOTIFY INIT");
	}

	public void scheduleNotification(){
		bool allowNotification = PlayerPrefs.GetInt ("ALLOW_NOTIFICATION", 0) == 1;
		if (!allowNotification)
			return;
		
		LoggerUtils.Log ("LEO - NOTIFY SCHEDULE");
		for (int i = 1; i <= NOTIFICATION_DAYS; i++) {
			// The int Random.Range excludes its upper bound, so the index is 0 to 5 for the six
			// messages.
			scheduleNotification (i, i * NOTIFICATION_INTERVAL, DEFAULT_NOTIFICATION_LIST [UnityEngine.Random.Range (0, DEFAULT_NOTIFICATION_LIST.Length)]);
		}
	}

	public void scheduleNotification(int id, long nextMs, string sNotificationText){
		LocalNotification.SendNotification (id, nextMs, Application.productName, sNotificationText, new Color32 (0xff, 0x44, 0x44, 255), true, true, true, "", null, "default", new LocalNotification.Action[0]);
	}

	public void scheduleRepeatNotification(int id, long nextMs, long timeOutMs, string sNotificationText){
		LocalNotification.SendRepeatingNotification (id, nextMs, timeOutMs, Application.productName, sNotificationText, new Color32 (0xff, 0x44, 0x44, 255), true, true, true, "", null, "default", new LocalNotification.Action[0]);
	}

	public void clearNotification(){
		LoggerUtils.Log ("LEO - NOTIFY CLEAR");
		// Cancels ids 1 to NOTIFICATION_DAYS, the same ids scheduleNotification uses.
		for (int i = 1; i <= NOTIFICATION_DAYS; i++) {
			LocalNotification.CancelNotification (i);
		}
		LocalNotification.ClearNotifications ();
	}

	void OnApplicationPause(bool pause){
		if (pause)
		{
			clearNotification ();
			scheduleNotification ();
		}
		else
		{
			clearNotification();
		}
	}
		
	void OnApplicationQuit(){
		clearNotification ();
		scheduleNotification ();
	}
}
