using UnityEngine;

namespace TelraTia.MoreApps
{
	/// <summary>
	/// The Android side of the more apps page: a native web view that loads the content URL and
	/// answers the object named at opening by message "HandleCommand" (jcallback://command/...).
	/// </summary>
	public static class MoreAppsAndroid
	{
		private const string JAVA_CLASS = "com.NativeUtilities.MoreApps.MoreAppsController";

		public static void OpenMoreAppsWebView(string gameObjectName, string url, int cacheSetting)
		{
			CallStatic("OpenMoreAppsWebView", gameObjectName, url, cacheSetting);
		}

		public static void ShowMoreAppsWebView()
		{
			CallStatic("ShowMoreAppsWebView");
		}

		public static void HideMoreAppsWebView()
		{
			CallStatic("HideMoreAppsWebView");
		}

		public static void CloseMoreAppsWebView()
		{
			CallStatic("CloseMoreAppsWebView");
		}

		public static void SendToAnalytics()
		{
			CallStatic("SendToAnalytics");
		}

		private static void CallStatic(string method, params object[] args)
		{
			using (AndroidJavaClass moreApps = new AndroidJavaClass(JAVA_CLASS))
			{
				moreApps.CallStatic(method, args);
			}
		}
	}
}
