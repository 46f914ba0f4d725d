using System;
using System.Globalization;
using System.IO;
using UnityEngine;

/// <summary>
/// The bridge to the native plugin. Here the answers come from the machine: paths from
/// Application, free space from the drive holding the persistent data, the device name from
/// SystemInfo (its model), the country from the current culture. The "local files" kept outside
/// the app's data live under GetExternalStorageDirectory. Store, spinner and other native UI calls
/// only log; a native popup is answered with its only button, on the next frame, as a tap would.
/// </summary>
public static class Utils
{
	private const string DEBUG_TAG = "UTILS";
	private const string EXTERNAL_STORAGE_FOLDER = "ExternalStorage";
	private const string POPUP_BUTTON_MESSAGE = "OnNativePopupCancel";
	private const double ONE_MB_IN_BYTES = 1024.0 * 1024.0;

	#region Paths and files
	public static string PersistentDataPath()
	{
		return Application.persistentDataPath;
	}

	public static string GetExternalStorageDirectory()
	{
		return Path.Combine(Application.persistentDataPath, EXTERNAL_STORAGE_FOLDER);
	}

	/// <summary>
	/// Writes content to directory/fileName under the external storage, creating the directory.
	/// </summary>
	public static bool CreateLocalFile(string directory, string fileName, string content)
	{
		try
		{
			string directoryPath = Path.Combine(GetExternalStorageDirectory(), directory);
			Directory.CreateDirectory(directoryPath);
			File.WriteAllText(Path.Combine(directoryPath, fileName), content ?? string.Empty);
			return true;
		}
		catch (Exception exception)
		{
			Debudge.LogWarning(DEBUG_TAG, "Could not create local file " + directory + "/" + fileName + ": " + exception.Message);
			return false;
		}
	}

	/// <summary>
	/// The content of directory/fileName under the external storage, or an empty string.
	/// </summary>
	public static string RetrieveLocalFile(string directory, string fileName)
	{
		try
		{
			string filePath = Path.Combine(Path.Combine(GetExternalStorageDirectory(), directory), fileName);
			return File.Exists(filePath) ? File.ReadAllText(filePath) : string.Empty;
		}
		catch (Exception exception)
		{
			Debudge.LogWarning(DEBUG_TAG, "Could not read local file " + directory + "/" + fileName + ": " + exception.Message);
			return string.Empty;
		}
	}
	#endregion

	#region Device
	/// <summary>
	/// Free space in whole megabytes.
	/// </summary>
	public static int GetDeviceFreeSpace()
	{
		return (int)Math.Min(int.MaxValue, Math.Floor(GetPreciseDeviceFreeSpace()));
	}

	/// <summary>
	/// Free space in megabytes, on the drive that holds the persistent data path.
	/// </summary>
	public static double GetPreciseDeviceFreeSpace()
	{
		try
		{
			string path = Path.GetFullPath(Application.persistentDataPath);
			DriveInfo bestDrive = null;

			foreach (DriveInfo drive in DriveInfo.GetDrives())
			{
				string root = drive.RootDirectory.FullName;
				if (drive.IsReady && path.StartsWith(root, StringComparison.Ordinal)
					&& (bestDrive == null || root.Length > bestDrive.RootDirectory.FullName.Length))
				{
					bestDrive = drive;
				}
			}

			return bestDrive != null ? bestDrive.AvailableFreeSpace / ONE_MB_IN_BYTES : 0.0;
		}
		catch (Exception exception)
		{
			Debudge.LogWarning(DEBUG_TAG, "Could not read the free space: " + exception.Message);
			return 0.0;
		}
	}

	/// <summary>
	/// The stand-in SystemInfo has no user-given device name, so the model name answers.
	/// </summary>
	public static string GetDeviceName()
	{
		return SystemInfo.deviceModel;
	}

	/// <summary>
	/// The two-letter country of the current culture, or an empty string when it names none.
	/// </summary>
	public static string GetUserCountry()
	{
		try
		{
			string cultureName = CultureInfo.CurrentCulture.Name;
			if (string.IsNullOrEmpty(cultureName) || CultureInfo.CurrentCulture.IsNeutralCulture)
			{
				return string.Empty;
			}

			return new RegionInfo(cultureName).TwoLetterISORegionName;
		}
		catch (ArgumentException)
		{
			return string.Empty;
		}
	}

	public static string GetVersionLabelString()
	{
		return "v" + Application.version;
	}
	#endregion

	#region Native UI
	public static void OpenUrl(string url)
	{
		Debudge.Log(DEBUG_TAG, "OpenUrl " + url);
		Application.OpenURL(url);
	}

	public static void OpenStore(string appId, string url)
	{
		Debudge.Log(DEBUG_TAG, "OpenStore " + appId + " " + url);
		Application.OpenURL(url);
	}

	public static void ShowSpinner(bool isShown)
	{
		Debudge.Log(DEBUG_TAG, "ShowSpinner " + isShown);
	}

	public static void RegisterSafariRestrictedHandlerObject(string gameObjectName)
	{
		Debudge.Log(DEBUG_TAG, "RegisterSafariRestrictedHandlerObject " + gameObjectName);
	}

	public static void RequestSearchAdAttributionDetails()
	{
		Debudge.Log(DEBUG_TAG, "RequestSearchAdAttributionDetails: no search ads attribution on this platform");
	}

	/// <summary>
	/// Shows a native popup whose buttons answer the listener (an INativePopupListener) by message.
	/// Here it is logged, and on the next frame the listener gets OnNativePopupCancel with the text
	/// of the OK button, as when that button is tapped.
	/// </summary>
	public static void ShowNativePopup(string title, string message, string okButton, string otherButton, GameObject listener, bool isFinalPrompt)
	{
		Debudge.Log(DEBUG_TAG, "ShowNativePopup \"" + title + "\": " + message + " [" + okButton + "]" + (string.IsNullOrEmpty(otherButton) ? string.Empty : " [" + otherButton + "]"));

		if (listener == null)
		{
			return;
		}

		UpdateRunner.UpdateDelegate answer = null;
		answer = delegate()
		{
			UpdateRunner.UpdateCallback -= answer;
			if (listener != null)
			{
				listener.SendMessage(POPUP_BUTTON_MESSAGE, okButton, SendMessageOptions.DontRequireReceiver);
			}
		};
		UpdateRunner.UpdateCallback += answer;
	}
	#endregion
}
