/*
 * Thin static wrappers over Java classes in an Android plugin, called through Unity's JNI bridge.
 * Each call builds a fresh AndroidJavaClass and passes the current Unity activity as context where
 * the Java method takes one. ParseUtils gets a Parse device token using the application id and
 * client key below. LocalNotifications shows, schedules, clears and cancels notifications, and
 * Utils reads the app version.
 */
using UnityEngine;

public class BellaTroAndroidLib 
{
	
	private static readonly string ApplicationId = "YOUR_PARSE_APPLICATION_ID";
	private static readonly string ClientKey = "YOUR_PARSE_CLIENT_KEY";
	
	private static AndroidJavaObject GetContext()
	{
		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		// currentActivity is the running Unity activity, looked up again on every call.
		AndroidJavaObject context = jc.GetStatic<AndroidJavaObject>("currentActivity");
		return context;
	}
	
	public class ParseUtils
	{
		public static string GetDeviceToken()
		{
			return GetAndroidClass().CallStatic<string>("GetDeviceToken", GetContext(), ApplicationId, ClientKey);
		}
		
		
		private static AndroidJavaClass GetAndroidClass()
		{
			return new AndroidJavaClass("com.bellatro.parse.ParseUtils");
		}
	}	
	
	public class LocalNotifications
	{
		public static void ShowNotification (string title, string message)
		{
			GetAndroidClass().CallStatic("ShowNotification", GetContext(), title, message);
		}
		
		/// <summary>
		/// The id names the scheduled notification so CancelScheldugedNotification can cancel it
		/// with the same id; delay is passed through unchanged.
		/// </summary>
		public static void RegisterNotification (int id, string title, string message, float delay)
		{
			GetAndroidClass().CallStatic("RegisterNotification", GetContext(), id, title, message, delay);
		}
		
		public static void ClearAllVisibleNotifications ()
		{
			GetAndroidClass().CallStatic("ClearAllVisibleNotifications", GetContext());
		}
		
		public static void CancelScheldugedNotification (int id)
		{
			GetAndroidClass().CallStatic("CancelScheldugedNotification", GetContext(), id);
		}

		private static AndroidJavaClass GetAndroidClass()
		{
			return new AndroidJavaClass("com.bellatro.localnotifications.LocalNotifications");
		}				
	}

	public class Utils
	{
		public static string GetAppVersion()
		{
			return GetAndroidClass().CallStatic<string>("GetAppVersion");
		}

		private static AndroidJavaClass GetAndroidClass()
		{
			return new AndroidJavaClass("com.bellatro.Utils");
		}
	}
}
