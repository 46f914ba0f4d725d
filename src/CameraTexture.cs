/*
 * Feeds a device camera into a WebCamTexture shown on this object's renderer material.
 * StartCameraCapture runs a one-time Init that reads mirror flags from a bitmask, scans devices
 * and resets the scale. It then either replays a paused texture or picks a front or rear device
 * through SetCamera, which builds the texture, fits the object to the bounding box and plays it.
 * Update keeps the z rotation matched to the texture's videoRotationAngle. m_CurrentState and
 * m_IsInitialised gate pause, resume, stop and switch. TakePicture copies the region under the
 * bounding box into a new Texture2D and applies the rotation and mirror flips.
 */
using System.Collections.Generic;
using UnityEngine;

public class CameraTexture : CameraTextureBase
{
    /// <summary>
    /// Every read rescans the devices, so it also refreshes m_DevicesList and the front/rear
    /// fields.
    /// </summary>
    public override int NumCamerasOnDevice { get { DetectDevices(); return m_DevicesList.Length; } }

    //! Enums
    public enum eStates
    {
        CameraIsCapturing,
        CameraPaused,
        CameraStopped
    };

    //! Properties
    public WebCamTexture WebCamTexture
    {
        get { return m_WebcamTexture; }
    }
    public bool IsPortrait
    {
        get { return m_IsPortrait; }
    }
    public eStates CurrentState
    {
        get { return m_CurrentState; }
    }

    //! Methods
    void OnDestroy()
    {
        StopCameraCapture();
        if (m_WebcamTexture != null)
        {
            Destroy(m_WebcamTexture);
        }
        m_WebcamTexture = null;
        m_DevicesList = null;
    }

    private void Update()
    {
        if (!m_IsPortrait)
        {
            UpdateCameraAngle();
        }
    }

    void ApplicationPause(bool aPause)
    {
        if (!aPause)
        {
            DetectDevices();
        }
    }

    public static int GetNbAvailableCameras()
    {
        int result = 0;

        bool tempControl = true;
        if (tempControl)
        {
            //! Uses WebCamTexture to detect how many cameras are there connected
            result = WebCamTexture.devices.Length;
        }
        return result;
    }

    public override void StartCameraCapture(bool startsWithFrontCamera, int camSettings)
    {         
        Init(camSettings);

        // A call while already capturing does nothing beyond Init.
        if (m_IsInitialised && m_CurrentState != eStates.CameraIsCapturing)
        {           
            if (NumCamerasOnDevice > 0)
            {
                // A paused texture is replayed on its current device; otherwise a device is chosen
                // from startsWithFrontCamera.
                if (m_CurrentState == eStates.CameraPaused && m_WebcamTexture != null)
                {
                    m_WebcamTexture.Play();
                    m_CurrentState = eStates.CameraIsCapturing;
                }
                else
                {
                    SetCamera(startsWithFrontCamera);
                }
            }
        }
    }

    public override void PauseCameraCapture()
    {
        if (m_IsInitialised && m_CurrentState == eStates.CameraIsCapturing)
        {
            if (m_WebcamTexture != null)
            {
                if (m_WebcamTexture.isPlaying)
                {
                    // The state changes only when the texture is actually playing, so pausing an
                    // idle texture leaves the state as it is.
                    m_CurrentState = eStates.CameraPaused;
                    m_WebcamTexture.Pause();
                }
            }
        }
    }


    public override void ResumeCameraCapture()
    {
        // After a stop with a texture, m_IsInitialised is false and this does nothing, so a
        // stopped camera needs StartCameraCapture.
        if (m_IsInitialised && m_CurrentState != eStates.CameraIsCapturing)
        {
            if (m_WebcamTexture != null)
            {
                if (!m_WebcamTexture.isPlaying)
                {
                    m_CurrentState = eStates.CameraIsCapturing;
                    m_WebcamTexture.Play();
                }
            }
        }
    }

    public override void StopCameraCapture()
    {
        if (m_IsInitialised && m_CurrentState != eStates.CameraStopped)
        {
            m_CurrentState = eStates.CameraStopped;
            if (m_WebcamTexture != null)
            {
                m_WebcamTexture.Stop();
                // Clearing m_IsInitialised makes the next StartCameraCapture rerun Init, which
                // rescans devices and resets the scale.
                m_IsInitialised = false;
            }
        }
    }


    public override void SwitchCamera(int camSettings)
    {
        // Mirror flags are re-read from camSettings first, so a switch can also change mirroring.
        CamSwitchInit(camSettings);

        if (m_IsInitialised)
        {
            if (m_DevicesList.Length > 1 && m_WebcamTexture != null)
            {
                if (m_WebcamTexture.isPlaying || m_CurrentState != eStates.CameraStopped)
                {
                    m_WebcamTexture.Stop();
                }

                // The device index wraps around: with 3 devices, index 2 goes to 0.
                m_CurrentDeviceId++;
                if (m_CurrentDeviceId >= m_DevicesList.Length)
                {
                    m_CurrentDeviceId = 0;
                }
                // The mirror sign is set before SetWebCamTexture because SetWebcamTextureScale
                // keeps each axis's sign when it rescales.
                CheckInvertGameObject();
                SetWebCamTexture(m_CurrentDeviceId);
                m_CurrentState = eStates.CameraIsCapturing;
            }
        }
    }

    public override Texture2D TakePicture()
    {
        Texture2D tempCamTexture;
        Color[] tempColors;
        if (m_WebcamTextureCollider && m_BoundingBox)
        {
            float tempX, tempY, tempWidth, tempHeight;
            if (m_IsPortrait)
            {
                // In portrait the object is turned 90°, so the collider's world y maps to texture
                // width and x maps to height. The margin between collider and box half-sizes is
                // converted from world units to pixels. Example: collider 10, box 8, texture 640
                // gives tempX = (5-4)*640/10 = 64 and tempWidth = 8*640/10 = 512.
                tempX = (m_WebcamTextureCollider.bounds.extents.y - m_BoundingBox.bounds.extents.y) * m_WebcamTexture.width / m_WebcamTextureCollider.bounds.size.y;
                tempY = (m_WebcamTextureCollider.bounds.extents.x - m_BoundingBox.bounds.extents.x) * m_WebcamTexture.height / m_WebcamTextureCollider.bounds.size.x;
                tempWidth = m_BoundingBox.bounds.size.y * m_WebcamTexture.width / m_WebcamTextureCollider.bounds.size.y;
                tempHeight = m_BoundingBox.bounds.size.x * m_WebcamTexture.height / m_WebcamTextureCollider.bounds.size.x;
            }
            else
            {
                tempX = (m_WebcamTextureCollider.bounds.extents.x - m_BoundingBox.bounds.extents.x) * m_WebcamTexture.width / m_WebcamTextureCollider.bounds.size.x;
                tempY = (m_WebcamTextureCollider.bounds.extents.y - m_BoundingBox.bounds.extents.y) * m_WebcamTexture.height / m_WebcamTextureCollider.bounds.size.y;
                tempWidth = m_BoundingBox.bounds.size.x * m_WebcamTexture.width / m_WebcamTextureCollider.bounds.size.x;
                tempHeight = m_BoundingBox.bounds.size.y * m_WebcamTexture.height / m_WebcamTextureCollider.bounds.size.y;
            }
            // The casts truncate, so fractional pixel sizes are dropped.
            tempCamTexture = new Texture2D((int)tempWidth, (int)tempHeight, TextureFormat.RGB24, false);
            tempColors = m_WebcamTexture.GetPixels((int)tempX, (int)tempY, (int)tempWidth, (int)tempHeight);
        }
        else
        {
            // Without a collider and a box, the whole frame is read using the delivered
            // dimensions.
            tempCamTexture = new Texture2D(m_WebcamTexture.width, m_WebcamTexture.height, TextureFormat.RGB24, false);
            tempColors = m_WebcamTexture.GetPixels(0, 0, m_WebcamTexture.width, m_WebcamTexture.height);
        }
        // When the object's up axis (or right axis in portrait) points downward in world space,
        // the image is upside down. Reversing the whole array rotates it 180°.
        if ((!m_IsPortrait && Vector3.Dot(transform.up, Vector3.up) < 0)
            || (m_IsPortrait && Vector3.Dot(transform.right, Vector3.up) < 0))
        {
            Reverse(ref tempColors);
        }
        // The picture mirror flags act on the saved pixels independently of the on-screen mirror
        // flags.
        if (m_MirrorPictureX)
        {
            InvertTextureHorizontally(ref tempColors, tempCamTexture.width, tempCamTexture.height);
        }
        if (m_MirrorPictureY)
        {
            InvertTextureVertically(ref tempColors, tempCamTexture.width, tempCamTexture.height);
        }
        // SetPixels expects width*height colours. Apply(false) uploads the pixels without
        // generating mipmaps.
        tempCamTexture.SetPixels(tempColors);
        tempCamTexture.Apply(false);

        return tempCamTexture;
    }

    /// <summary>
    /// Restarts the current device. SetWebCamTexture reuses the existing texture when the name
    /// matches, so this replays it and re-fits the scale.
    /// </summary>
    public void ResetCameraTexture()
    {
        if (m_IsInitialised)
        {
            if (m_WebcamTexture != null)
            {
                if (m_WebcamTexture.isPlaying || m_CurrentState != eStates.CameraStopped)
                {
                    m_WebcamTexture.Stop();
                }
                SetWebCamTexture(m_CurrentDeviceId);
            }
        }
    }

    //! Orientation change event
    protected virtual void OnOrientationChanged()
    {

    }

    //! Sets the camera resolution depending on the device aFrontFacing = true => Front cam setting
    protected virtual void GetCameraResolution(bool aFrontFacing)
    {
        // Both branches use the same table: the listed device types request 960x720 and all others
        // 640x480. These are only requests passed to the WebCamTexture constructor.
        if (aFrontFacing)
        {
            switch (HardwareManager.Instance.HardwareDeviceType)
            {
                case (DeviceType.iPodTouch5Gen):
                case (DeviceType.iPhone4):
                case (DeviceType.iPhone4S):
                case (DeviceType.iPadMini1Gen):
                case (DeviceType.iPadMini2Gen):
                case (DeviceType.iPad3Gen):
                case (DeviceType.iPad4Gen):
                case (DeviceType.iPadUnknown):
                case (DeviceType.iPhone5):
                case (DeviceType.iPhone5s):
                case (DeviceType.iPhone5c):
                case (DeviceType.iPhoneUnknown):
                case (DeviceType.iPad5Gen):
                    m_WebCamTextureWidth = 960;
                    m_WebCamTextureHeight = 720;
                    break;
                default:
                    m_WebCamTextureWidth = 640;
                    m_WebCamTextureHeight = 480;
                    break;
            }
        }
        else
        {
            switch (HardwareManager.Instance.HardwareDeviceType)
            {
                case (DeviceType.iPodTouch5Gen):
                case (DeviceType.iPhone4):
                case (DeviceType.iPhone4S):
                case (DeviceType.iPadMini1Gen):
                case (DeviceType.iPadMini2Gen):
                case (DeviceType.iPad3Gen):
                case (DeviceType.iPad4Gen):
                case (DeviceType.iPadUnknown):
                case (DeviceType.iPhone5):
                case (DeviceType.iPhone5s):
                case (DeviceType.iPhone5c):
                case (DeviceType.iPhoneUnknown):
                case (DeviceType.iPad5Gen):
                    m_WebCamTextureWidth = 960;
                    m_WebCamTextureHeight = 720;
                    break;
                default:
                    m_WebCamTextureWidth = 640;
                    m_WebCamTextureHeight = 480;
                    break;
            }
        }
    }

    //! Sets the webcam texture scale, to ensure, it fits in its defined bounding plane 
    protected virtual void SetWebcamTextureScale()
    {
        //! Inverting horizontal scale if we need to
        if (m_WebcamTexture.requestedHeight != 0)
        {
            // Width becomes the aspect ratio with height 1, keeping each axis's current sign so
            // mirroring survives. Example: 640x480 with x mirrored gives (-1.333, 1, 1). A zero
            // requestedHeight is skipped to avoid dividing by zero.
            Vector3 tempLocalScale = new Vector3((float)m_WebcamTexture.requestedWidth / m_WebcamTexture.requestedHeight * Mathf.Sign(transform.localScale.x), Mathf.Sign(transform.localScale.y), 1);
            this.transform.localScale = tempLocalScale;
        }
        //! Matching the right position and scale depending on the bounding plane box if given
        if (m_BoundingBox != null && m_WebcamTextureCollider != null)
        {
            this.transform.position = m_BoundingBox.transform.position;
            // Each factor is the fraction by which the collider overshoots the box on that axis,
            // and the smaller one sets the shrink. Example: collider 13.33x10 and box 8x8 give 0.4
            // and 0.2, so tempFactor 0.8 and a collider of 10.67x8. Height then matches the box
            // and the extra width is later cropped by TakePicture.
            float tempFactorX = m_WebcamTextureCollider.bounds.size.x != 0f ? (m_WebcamTextureCollider.bounds.size.x - m_BoundingBox.bounds.size.x) / m_WebcamTextureCollider.bounds.size.x : 0f;
            float tempFactorY = m_WebcamTextureCollider.bounds.size.y != 0f ? (m_WebcamTextureCollider.bounds.size.y - m_BoundingBox.bounds.size.y) / m_WebcamTextureCollider.bounds.size.y : 0f;
            float tempFactor = 1 - Mathf.Min(tempFactorX, tempFactorY);
            Vector3 tempSize = transform.localScale;
            tempSize.x *= tempFactor;
            tempSize.y *= tempFactor;
            transform.localScale = tempSize;
            if (m_CameraTexture != null)
            {
                m_CameraTexture.ApplyTiling();
            }
        }
    }

    //! Flips Horizontally a given pixel array
    protected void InvertTextureHorizontally(ref Color[] colors, int width, int height)
    {
        // Builds a new array row by row and reassigns it through ref, so the caller's variable
        // then refers to the flipped copy. colors must hold at least width*height entries.
        List<Color> listColors = new List<Color>();
        Color[] tempColors = new Color[width];

        for (int h = 0; h < height; h++)
        {
            System.Array.Clear(tempColors, 0, width);
            //Taking the values of one line
            System.Array.Copy(colors, h * width, tempColors, 0, width);
            //Flipping Horizontally the pixels of this given line and storing in temp array
            System.Array.Reverse(tempColors);
            //Adding fliped pxl values in a list
            listColors.AddRange(tempColors);
        }
        //Setting colors as the flipped ones
        colors = listColors.ToArray();
    }

    //! Checks scale value to mirror object
    protected virtual void CheckInvertGameObject()
    {
        Vector3 tempScale = transform.localScale;
        // Sets each axis's sign to match its mirror flag: negative when mirroring, positive
        // otherwise. Repeated calls leave the scale unchanged.
        if ((m_MirrorCameraX && tempScale.x >= 0) || (!m_MirrorCameraX && tempScale.x < 0))
        {
            tempScale.x *= -1;
        }
        if ((m_MirrorCameraY && tempScale.y >= 0) || (!m_MirrorCameraY && tempScale.y < 0))
        {
            tempScale.y *= -1;
        }
        transform.localScale = tempScale;
    }

    //! Flips Vertically a given pixel array
    protected void InvertTextureVertically(ref Color[] colors, int width, int height)
    {
        // Swaps row i with row height-1-i. With height 5, rows 0↔4 and 1↔3 are swapped and row 2
        // stays.
        for (int i = 0; i < ((height) / 2); i++)
        {
            int startIndex = (i * width);
            int endIndex = (height - i - 1) * width;
            for (int j = 0; j < width; j++)
            {
                Color tempColor = colors[startIndex + j];
                colors[startIndex + j] = colors[endIndex + j];
                colors[endIndex + j] = tempColor;
            }
        }
    }

    //! Sets the current webcam texture
    protected virtual void SetWebCamTexture(int aDeviceId)
    {
        // A new texture is created only when the device name changes; otherwise the existing
        // texture and its resolution are reused.
        if (m_CurrentCameraName != m_DevicesList[aDeviceId].name)
        {
            // m_FrontCamDeviceId stays 0 when no front camera is found, so device 0 then counts as
            // front here.
            GetCameraResolution(aDeviceId == m_FrontCamDeviceId);
            if (m_WebcamTexture != null)
            {
                m_WebcamTexture.Stop();
                Destroy(m_WebcamTexture);
            }
            m_WebcamTexture = new WebCamTexture(m_DevicesList[aDeviceId].name, m_WebCamTextureWidth, m_WebCamTextureHeight, m_WebCamTextureFPS);
            m_CurrentCameraName = m_DevicesList[aDeviceId].name;
        }

        if (m_WebcamTexture == null)
        {
            Debug.Log("webcam texture is null");
        }

        Renderer r = GetComponent<Renderer>();
        if (r != null)
        {
            r.material.mainTexture = m_WebcamTexture;
        }

        // The scale is fitted before Play because it only needs the requested dimensions.
        SetWebcamTextureScale();
        m_WebcamTexture.Play();

        // Portrait sets a fixed 90° z rotation here; landscape takes the angle from the texture.
        if (m_IsPortrait)
        {
            m_LocalEulerAngles.z = 90;
            transform.localEulerAngles = m_LocalEulerAngles;
        }
        else
        {
            UpdateCameraAngle();
        }
    }


    //! Flips, in place, a given pixel array
    protected void Reverse(ref Color[] colors)
    {
        // Reversing a row-major pixel array is the same as rotating the image 180°.
        for (int i = 0; i < colors.Length / 2; ++i)
        {
            Color temp = colors[i];
            colors[i] = colors[colors.Length - 1 - i];
            colors[colors.Length - 1 - i] = temp;
        }
    }


    //! Updates camera angle depending on the type of screen
    protected virtual void UpdateCameraAngle()
    {
        if (m_WebcamTexture != null && m_WebcamTexture.isPlaying)
        {
            // The transform is rewritten, and the OnOrientationChanged hook fired, only when the
            // negated rotation angle differs from the stored one.
            if (m_LocalEulerAngles.z != -m_WebcamTexture.videoRotationAngle)
            {
                m_LocalEulerAngles.z = -m_WebcamTexture.videoRotationAngle;
                transform.localEulerAngles = m_LocalEulerAngles;
                OnOrientationChanged();
            }
        }
    }

    //! Called at application start to initialize camera capture
    protected virtual void Init(int aCamSettings)
    {
        // Runs once, until StopCameraCapture clears m_IsInitialised.
        if (!m_IsInitialised)
        {
            m_IsInitialised = true;
            if (m_WebcamTextureCollider == null)
            {
                m_WebcamTextureCollider = GetComponent<BoxCollider>();
            }
            CamSwitchInit(aCamSettings);
            DetectDevices();
            // Scale is reset to one so the sign-keeping scale logic starts from positive,
            // unmirrored axes.
            transform.localScale = Vector3.one;
        }
    }

    /// <summary>
    /// Each flag is set or cleared from its own bit, so leaving a bit out of aCamSettings turns
    /// that mirror off.
    /// </summary>
    private void CamSwitchInit(int aCamSettings)
    {
        //! Warning to make sure, static aspect is correctly computed
        if (!m_WebcamTextureCollider || !m_BoundingBox)
        {
            Debug.LogWarning("CameraTexture : You should specify a bounding box and/or assign a collider to the gameObject to ensure everything is scaled right");
        }

        if ((aCamSettings & (int)eCameraSettings.INVERT_CAMERA_X) > 0)
        {
            m_MirrorCameraX = true;
        }
        else
        {
            m_MirrorCameraX = false;
        }
        if ((aCamSettings & (int)eCameraSettings.INVERT_CAMERA_Y) > 0)
        {
            m_MirrorCameraY = true;
        }
        else
        {
            m_MirrorCameraY = false;
        }
        if ((aCamSettings & (int)eCameraSettings.INVERT_PICTURE_X) > 0)
        {
            m_MirrorPictureX = true;
        }
        else
        {
            m_MirrorPictureX = false;
        }
        if ((aCamSettings & (int)eCameraSettings.INVERT_PICTURE_Y) > 0)
        {
            m_MirrorPictureY = true;
        }
        else
        {
            m_MirrorPictureY = false;
        }
    }

    private void DetectDevices()
    {
        // Fields are reset before the scan so repeated calls don't pile up rear ids. If several
        // devices are front-facing, the last one wins.
        m_FrontCamDeviceId = 0;
        m_RearCamDeviceIds.Clear();
        m_HasFrontCamera = false;
        m_HasBackCamera = false;
        int tempNbAvailableCameras = GetNbAvailableCameras();
        if (tempNbAvailableCameras > 0)
        {
            m_DevicesList = WebCamTexture.devices;
            {
                if (m_DevicesList != null && m_DevicesList.Length > 0)
                {
                    for (int i = 0; i < m_DevicesList.Length; i++)
                    {
                        if (m_DevicesList[i].isFrontFacing)
                        {
                            m_FrontCamDeviceId = i;
                            m_HasFrontCamera = true;
                        }
                        else
                        {
                            m_HasBackCamera = true;
                            m_RearCamDeviceIds.Add(i);
                        }
                    }
                }
            }
        }
        else
        {
            // An empty array makes Length checks read 0 instead of failing on null.
            m_DevicesList = new WebCamDevice[0];
        }
    }

    private void SetCamera(bool aStartsWithFrontCamera)
    {
        if (NumCamerasOnDevice > 0)
        {
            if (m_WebcamTexture != null && m_WebcamTexture.isPlaying)
            {
                m_WebcamTexture.Stop();
            }
            m_CurrentDeviceId = 0;
            // Front is chosen when asked for and present, or when rear is asked for but absent.
            // Rear is chosen in the opposite cases; otherwise device 0 is used. Example: front
            // requested with no front camera leads to the second branch and m_RearCamDeviceIds[0].
            if (((aStartsWithFrontCamera) && (m_HasFrontCamera)) || (!aStartsWithFrontCamera && !m_HasBackCamera))
            {
                if (m_HasFrontCamera)
                {
                    m_CurrentDeviceId = m_FrontCamDeviceId;
                    CheckInvertGameObject();
                }
            }
            else if (((aStartsWithFrontCamera) && (!m_HasFrontCamera)) || (!aStartsWithFrontCamera && m_HasBackCamera))
            {
                if (m_HasBackCamera)
                {
                    m_CurrentDeviceId = m_RearCamDeviceIds[0];
                    CheckInvertGameObject();
                }
            }
            SetWebCamTexture(m_CurrentDeviceId);
            // The state is set only after SetWebCamTexture has started playback.
            m_CurrentState = eStates.CameraIsCapturing;
        }
    }

    //! Attributes
    protected WebCamTexture m_WebcamTexture;
    /// <summary>
    /// Requested frame rate passed to the WebCamTexture constructor.
    /// </summary>
    public int m_WebCamTextureFPS = 60;
    protected int m_WebCamTextureWidth = 640;
    protected int m_WebCamTextureHeight = 480;
    public CameraCaptureMask m_CameraTexture;
    public BoxCollider m_BoundingBox;
    protected BoxCollider m_WebcamTextureCollider;
    protected WebCamDevice[] m_DevicesList;
    protected int m_CurrentDeviceId;
    protected bool m_IsInitialised;
    protected bool m_HasFrontCamera;
    protected bool m_HasBackCamera;
    protected bool m_MirrorCameraX;
    protected bool m_MirrorCameraY;
    protected bool m_MirrorPictureX;
    protected bool m_MirrorPictureY;
    public bool m_IsPortrait;
    protected Vector3 m_LocalEulerAngles = Vector3.zero;
    private eStates m_CurrentState = eStates.CameraStopped;

    /// <summary>
    /// DetectDevices overwrites this with 0 before scanning.
    /// </summary>
    protected int m_FrontCamDeviceId = -1; //(There should be only 1 front cam so an int should do)
    protected List<int> m_RearCamDeviceIds = new List<int>(); //List of rear cam ID's (There is a possibility there is more than 1 rear cam)

    /// <summary>
    /// SetWebCamTexture compares this against the chosen device's name to decide whether to build a
    /// new texture.
    /// </summary>
    protected string m_CurrentCameraName = string.Empty;    //Name (in the OS) of the current camera
}
