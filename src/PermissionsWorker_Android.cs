/*
 * Passes permission checks and requests to the Java class com.Permissions.Permissions through
 * static JNI calls, sending each media type as its int value.
 */
using UnityEngine;

public class PermissionsWorker_Android
{
    #region Types
    private enum eAVAuthorizationStatus
    {
        PRE_ANDROIDM = -1,

        AVAuthorizationStatusNotDetermined = 0,
        AVAuthorizationStatusRestricted,
        AVAuthorizationStatusDenied,
        AVAuthorizationStatusAuthorized
    };
    #endregion

    #region Public Methods
    public static Permissions.eStatusType GetDeviceStatus(Permissions.eMediaType mediaType)
    {
        // Only two results are possible: GRANTED when the Java check passes, and UNKNOWN for
        // anything else, including a denied permission.
        if (m_PermissionsObject.CallStatic<bool>("CheckPermission", (int)mediaType))
        {
            return Permissions.eStatusType.GRANTED;
        }
        return Permissions.eStatusType.UNKNOWN;
    }

    public static void RequestPermission(Permissions.eMediaType mediaType, string gameObjectName, string callbackFunctionName)
    {
        // The GameObject name and method name go to the Java side, which uses them to report the
        // result.
        m_PermissionsObject.CallStatic("RequestPermission", (int)mediaType, gameObjectName, callbackFunctionName);
    }


    public static bool AreRequiredPermissionsGranted()
    {
        return m_PermissionsObject.CallStatic<bool>("AreRequiredPermissionsGranted");
    }

    public static void GoToPrivacySettings()
    {
    }
    #endregion

    #region Programming Constants
    /// <summary>
    /// Built during static field initialisation, so the Java object exists before any method here
    /// runs.
    /// </summary>
    private static AndroidJavaObject m_PermissionsObject = new AndroidJavaObject("com.Permissions.Permissions");
    #endregion

}
