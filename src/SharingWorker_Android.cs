/*
 * Forwards sharing requests as static calls into a native Java class. The class is loaded on first
 * use and cached in a static field; Destroy drops it, and the next call creates a new bridge. Init
 * passes the plugin a GameObject name for its callbacks. Email and Facebook availability come from
 * the plugin, but Twitter reports itself available and opens a tweet-intent URL in the in-app web
 * view.
 */
using UnityEngine;

public class SharingWorker_Android 
{
	public const string FBSHARE_ERROR_MSG_KEY		= "ANDROID_FBSHARE_ERROR_MSG";
	/// <summary>
	/// {0} receives the tweet text as given and {1} the escaped link.
	/// </summary>
	public const string TWITTER_SHARE_URL 			= "https://twitter.com/intent/tweet?text={0}%20&url={1}";
	
	private static AndroidJavaClass m_AndroidJavaClass = null;
	
	public static void Init(string gameObjectName)
	{
		GetAndroidJavaClass().CallStatic("InitCallback", gameObjectName);
	}
	
	public static void Destroy()
	{
		m_AndroidJavaClass = null;
	}
	
	public static string GetPhotoGalleryPath()
	{
		return GetAndroidJavaClass().CallStatic<string>("GetPhotoGalleryPath");
	}
	
	public static void ScanImage(string path)
	{
		GetAndroidJavaClass().CallStatic("ScanImage", path);
	}
	
	public static void SaveImageToLibrary(string path)
	{
		GetAndroidJavaClass().CallStatic("SaveImageToLibrary", path);
	}
	
	/////////////////////////////////////
	// Email
	
	public static bool CanSendEmail()
	{
		return GetAndroidJavaClass().CallStatic<bool>("CanSendEmail");
	}
	
	public static void SendEmail(string receivers, string subject, string body, bool hasAttachment, string attachmentPath, string attachmentName, string attachmentMimeType, bool isHtml)
	{
		GetAndroidJavaClass().CallStatic("SendEmail", receivers, subject, body, hasAttachment, attachmentPath, attachmentName, attachmentMimeType, isHtml);
	}
	
	/////////////////////////////////////
	// Twitter
	
	public static bool CanTweet()
	{
		return true;
	}
	
	public static void SendTweet(string text, string url, string attachmentPath)
	{
		NativeWebViewManager.NativeWebViewShowView(string.Format(TWITTER_SHARE_URL, text, WWW.EscapeURL(url)));	
	}
	
	/////////////////////////////////////
	// Facebook
	
	public static bool CanFBPost()
	{
		return GetAndroidJavaClass().CallStatic<bool>("CanFBPost");
	}
	
	public static void SendFBPost(string text, string url, string attachmentPath)
	{
		GetAndroidJavaClass().CallStatic("SendFBPost", text, url, attachmentPath);
	}
	
	private static AndroidJavaClass GetAndroidJavaClass()
	{
		// Building an AndroidJavaClass looks up the Java class each time, so one instance is
		// created and reused.
		if(m_AndroidJavaClass == null)
		{
			m_AndroidJavaClass = new AndroidJavaClass("com.Sharing.SharingManager");
		}
		
		return m_AndroidJavaClass;
	}
}
