/*
 * Declares native share, rating and notification calls. The SetupShare overload reads the share
 * config, passes app_id to StartAppirater, resets the scheduled notification and registers the
 * callback target.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Runtime.InteropServices;

public class SharePluginIOS : MonoBehaviour {
	
	[DllImport ("__Internal")]
	public static extern void SetupShare(string target);
	
	[DllImport ("__Internal")]
	public static extern void Share(string text, string url);		

	[DllImport ("__Internal")]
	public static extern void StartAppirater(string appID);
	
	[DllImport ("__Internal")]
	public static extern void ClearNotifications();
	
	[DllImport ("__Internal")]
	public static extern void ScheduleNotification(string msg, int days);	

	[DllImport ("__Internal")]
	public static extern void RateApp();

	public static void SetupShare (string target, Dictionary<string, object> config) {
		string id = (string)config["app_id"];
		// config must hold app_id, notify_days and notify_msg, and notify_days must be a boxed int
		// for this cast.
		int days = (int)config["notify_days"];
		string notifyMsg = (string)config["notify_msg"];
		StartAppirater(id);	
		// Existing notifications are always cleared. A new one is scheduled only when days is
		// nonzero and a message is set, for example days 3 with a message.
		if(days != 0 && !string.IsNullOrEmpty(notifyMsg)) {
			ClearNotifications();
			ScheduleNotification(notifyMsg, days);
		} else {
			ClearNotifications();
		}
		SetupShare(target);
	}	

}
