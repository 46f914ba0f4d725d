using UnityEngine;
using System.Runtime.InteropServices;

public class Permissions : MonoBehaviour
{
    public enum eMediaType
    {
        CAMERA = 0,
        MIC = 1,
        CONTACTS = 2,
        LOCATION = 3,
        PHONE = 4,
        SENSORS = 5,
        SMS = 6,
        STORAGE = 7,
        PHOTO = 8
    }

	public const string PERMISSION_CALLBACK_GRANTED = "GRANTED";
    public const string PERMISSION_CALLBACK_DENIED = "DENIED";
    public const string PERMISSION_CALLBACK_UNRESTRICTED = "UNRESTRICTED";

	#region Landano Permissions Storage
	//  These enums and methods keep track of Nested Permissions for Video/Audio.
	//	If video permissions are requested and fail, the permission will remain "Unknown" in the Media Plugin so you can re-request it later.
	//	Therefore we must keep track of not only the permission status, but also the number of times they have been requested

	public enum eStatusType
    {
        UNRESTRICTED = -1,
		UNKNOWN = 0,			//	Unknown means "Never Requested"
        GRANTED = 1,
        DENIED = 2
    }

	private const string LANDANO_STATUS_SAVE_KEY_SUFFIX = "_LANDANO_PERMISSION_STATUS";
	#endregion


	#region Constants
	//  Setup views to fit between these bounds!
	//	Add the native popups to SpecialViewManager 

	public static Bounds NativePopupBounds
	{
		get{ return IPAD_WINDOW_BOUNDS; }
	}

	public static Bounds NativeOkButtonBounds
	{
		get{ return IPAD_BUTTON_BOUNDS; }
	}

	private static Bounds IPAD_WINDOW_BOUNDS = new Bounds (new Vector3 (0.55f, 0.2f, 0.0f), new Vector3 (269.99f, 126.30f, 1.0f));
	private static Bounds IPAD_BUTTON_BOUNDS = new Bounds (new Vector3 (68.2f, -40.4f, 0.0f), new Vector3 (135.4f, 44.6f, 1.0f));

	#endregion

	#region Public Methods
	//  Use the "Get" functions to determine which permissions you should request (UNKNOWN)
	//	Use the "From Callback" function to set the response from the true callback.

	public static eStatusType GetDeviceStatus( eMediaType mediaType )
	{
        return PermissionsWorker_Android.GetDeviceStatus(mediaType);
	}

    public static void RequestPermission( eMediaType mediaType, string callbackGameObjectName, string callbackFunctionName )
    {
        PermissionsWorker_Android.RequestPermission(mediaType, callbackGameObjectName, callbackFunctionName);
    }
	
	#region Landano Layer to get Landano Permissions [Optional]
	public static eStatusType GetLandanoStatus( eMediaType mediaType )
	{
		string key = mediaType.ToString () + LANDANO_STATUS_SAVE_KEY_SUFFIX;
		eStatusType permissionType = ( eStatusType )SaveManager.Instance.Load (key, ( int )eStatusType.UNKNOWN);

		return permissionType;
	}

	public static void SetLandanoStatus( eMediaType mediaType, eStatusType statusType )
	{
		string key = mediaType.ToString () + LANDANO_STATUS_SAVE_KEY_SUFFIX;
		SaveManager.Instance.Save ( key, ( int )statusType );
	}
	#endregion

	
	public static void GoToPrivacySettings ()
	{
        PermissionsWorker_Android.GoToPrivacySettings();
	}

	public static bool AreRequiredPermissionsGranted ()
	{
        return PermissionsWorker_Android.AreRequiredPermissionsGranted();
	}
    #endregion
}
