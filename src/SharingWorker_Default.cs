/*
 * Gives platforms other than Android the same static API as the Android worker, with no-op bodies.
 * Every capability check returns false, the gallery path is null, and the actions do nothing. A
 * caller can switch workers per platform without changing any call sites.
 */
using UnityEngine;

public class SharingWorker_Default 
{
	/// <summary>
	/// This key differs from the Android worker's key.
	/// </summary>
	public const string FBSHARE_ERROR_MSG_KEY		= "FBSHARE_ERROR_MSG";
	
	public static void Init(string gameObjectName)
	{
	}
	
	public static void Destroy()
	{
	}
	
	public static string GetPhotoGalleryPath()
	{
		// Returns null rather than an empty string, so callers must check it before building a
		// file path.
		return null;
	}
	
	public static void ScanImage(string path)
	{
	}
	
	public static void SaveImageToLibrary(string path)
	{
	}
	
	/////////////////////////////////////
	// Email
	
	public static bool CanSendEmail()
	{
		return false;
	}
	
	public static void SendEmail(string receivers, string subject, string body, bool hasAttachment, string attachmentPath, string attachmentName, string attachmentMimeType, bool isHtml)
	{
	}
	
	/////////////////////////////////////
	// Twitter
	
	public static bool CanTweet()
	{
		return false;
	}
	
	public static void SendTweet(string text, string url, string attachmentPath)
	{
	}
	
	/////////////////////////////////////
	// Facebook
	
	public static bool CanFBPost()
	{
		return false;
	}
	
	public static void SendFBPost(string text, string url, string attachmentPath)
	{
	}
}
