/*
 * Default camera-capture component: NumCamerasOnDevice reports zero, and each capture method
 * passes its own name, found by reflection, to LogMissingDefine. Derived classes can override
 * these virtual members.
 */
using UnityEngine;


public abstract class CameraTextureBase : MonoBehaviour
{
    private const string LOG_FORMAT = "{0}: Missing define 'REQUIRES_CAMERA'";

    /// <summary>
    /// Zero by default, so a caller sees no cameras unless a derived class overrides this.
    /// </summary>
    public virtual int NumCamerasOnDevice { get { return 0; } }

    // METHODS

    public virtual void StartCameraCapture(bool startsWithFrontCamera, int camSettings)
    {
        // GetCurrentMethod().Name yields this method's own name, here "StartCameraCapture".
        LogMissingDefine(System.Reflection.MethodInfo.GetCurrentMethod().Name);
    }

    public virtual void PauseCameraCapture()
    {
        LogMissingDefine(System.Reflection.MethodInfo.GetCurrentMethod().Name);
    }

    public virtual void ResumeCameraCapture()
    {
        LogMissingDefine(System.Reflection.MethodInfo.GetCurrentMethod().Name);
    }

    public virtual void StopCameraCapture()
    {
        LogMissingDefine(System.Reflection.MethodInfo.GetCurrentMethod().Name);
    }

    public virtual void SwitchCamera(int camSettings)
    {
        LogMissingDefine(System.Reflection.MethodInfo.GetCurrentMethod().Name);
    }

    public virtual Texture2D TakePicture()
    {
        LogMissingDefine(System.Reflection.MethodInfo.GetCurrentMethod().Name);
        // No texture is produced here, so callers must handle null.
        return null;
    }

    static void LogMissingDefine(string message)
    {
    }
};
