/// <summary>
/// Static helper that saves a photo to the device photo library. When the free space from Utils is
/// at most 4 it shows a no-memory message instead. Otherwise it registers a result and an
/// authorisation callback on NativeImageManager and asks it to save the image under a localised
/// name. A granted authorisation retries the save with the image and name NativeImageManager holds;
/// a denial or failed save shows a restriction message. Each callback clears itself when called,
/// and outcomes are logged as Parents or Kids Album from the current view key.
/// </summary>
public class SharingController
{
	#region Const
	private const int PHOTO_GENERIC_SIZE = 4;

	private const string SAVED_TO_PHOTO_LIBRARY_KEY = "SAVED_TO_PHOTO_LIBRARY";
	private const string PHOTOS_RESTRICTION_KEY = "PHOTOS_RESTRICTION_TEXT_ANDROID";
	#endregion

	#region Variables
	private static NativeImageManager.ImageSaveResult m_ImageCallback;
	private static System.Action<Permissions.eStatusType> m_PermissionCallback;
	#endregion

	#region Functions
	public static void AddToPhotoLibrary(UnityEngine.Texture2D photo, string localizedKeyAttachmentName)
	{
		// The test is <=, so a reading of exactly 4 is refused too.
		if (Utils.GetDeviceFreeSpace() <= PHOTO_GENERIC_SIZE)
		{
			GenericFunctions.ShowMessageBox(LocalizationManager.Instance.GetLocalizedString("NoMemory_PopUp"), false, true);
		}
		else
		{
			// Both callbacks are set on every attempt, since each clears itself when it fires.
			NativeImageManager.Instance.ImageSaveResultCallback = OnPictureSaved;
			NativeImageManager.Instance.OnPhotosAuthorization = OnPhotoAuthorization;
			NativeImageManager.Instance.SaveImageToLibrary(photo, LocalizationManager.Instance.GetLocalizedString(localizedKeyAttachmentName));
		}
	}

	public static void OnPictureSaved(NativeImageManager.eImageSaveResult result)
	{
		NativeImageManager.Instance.ImageSaveResultCallback = null;

        // The album label comes from whichever view is current when the result arrives.
        string parentalGate = FlowManager.Instance.CurrentView.Key.Equals("PARENTS_GALLERY_FULL_VIEW") ? "Parents Album" : "Kids Album";

        if (result == NativeImageManager.eImageSaveResult.SUCCESS)
		{
			GenericFunctions.ShowMessageBox(LocalizationManager.Instance.GetLocalizedString(SAVED_TO_PHOTO_LIBRARY_KEY), false, true);
            Telemetry.Album_Picture_Device_Saved("Succeed", parentalGate);
        }
		else
		{
			GenericFunctions.ShowMessageBox(LocalizationManager.Instance.GetLocalizedString(PHOTOS_RESTRICTION_KEY), false, true);
            Telemetry.Album_Picture_Device_Saved("Fail", parentalGate);
        }
	}

	private static void OnPhotoAuthorization(Permissions.eStatusType status)
	{
		NativeImageManager.Instance.OnPhotosAuthorization = null;
        string parentalGate = FlowManager.Instance.CurrentView.Key.Equals("PARENTS_GALLERY_FULL_VIEW") ? "Parents Album" : "Kids Album";

        if (status == Permissions.eStatusType.GRANTED)
		{
			// The retry goes back through AddToPhotoLibrary, so the free-space check and callback
			// registration run again.
			AddToPhotoLibrary(NativeImageManager.Instance.ImageToSave, NativeImageManager.Instance.ImageToSaveName);
		}
		else
		{
			GenericFunctions.ShowMessageBox(LocalizationManager.Instance.GetLocalizedString(PHOTOS_RESTRICTION_KEY), false, true);
            Telemetry.Album_Picture_Device_Saved("Fail", parentalGate);
        }
	}
	#endregion // Functions
}
