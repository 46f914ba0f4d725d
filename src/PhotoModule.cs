/*
 * Ties UI buttons, the device camera and the Android photo-picker plugin into one
 * take-or-choose-a-picture flow. Button notifications arrive in OnNotify and are routed to the
 * start, pause, resume, stop, switch, take or choose actions, which mostly pass straight through
 * to the CameraTexture. A taken picture is grabbed at the flash's midway callback and handed to
 * the PictureContainer, and the confirmation popup opens when the flash completes. A picture
 * chosen from the album comes back through ChoosePhotoSucceed as a width and height string and is
 * bound to a native texture that the plugin fills. Orientation flip flags are computed lazily per
 * camera from the portrait state.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

/// <summary>
/// Photo Module
/// </summary>
public class PhotoModule : Observer
{
	/// <summary>
	/// Bit flags combined with OR into the int camera settings, so one value can carry several
	/// flips; for example FlipCameraX | FlipCameraY | FlipPictureX gives 1 + 2 + 4 = 7.
	/// </summary>
	public enum CameraSettings
	{
		FlipCameraX = 1,
		FlipCameraY = 2,
		FlipPictureX = 4,
		FlipPictureY = 8
	}
	
	public enum ButtonIDs
	{
		StartCamera,
		StopCamera,
		PauseCamera,
		TakePicture,
		SwitchCamera,
		ChooseFromDeviceAlbum
	}

    public enum CameraType
    {
        Front,
        Back
    }

    public bool m_PlayOnStart = true;
    public CameraTexture m_CameraTexture;
	public PictureContainer m_PictureContainer;
	public CameraFlash m_CameraFlash;
	public bool m_StartWithFrontCamera = false;

	// only used to reset texture
	public Material m_PictureContainerDefaultMaterial;


    // Camera Settings
    protected int m_CameraSettingsFront;
    protected int m_CameraSettingsBack = 0;

    // Current camera type (facing the user or away)
    CameraType m_CurrentCamera;

    // Default Camera texture settings
    const int DEFAULT_CAMERA_SETTINGS = 0;

    /// <summary>
    /// Start resets both settings to zero, so values assigned before Start are lost; values
    /// assigned after it are kept, because UpdateCameraSetings only fills in settings that are
    /// still zero.
    /// </summary>
    public int CameraSettingsFront
    {
        get
        {
            return m_CameraSettingsFront;
        }
        set
        {
            m_CameraSettingsFront = value;
        }
    }

    public int CameraSettingsBack
    {
        get
        {
            return m_CameraSettingsBack;
        }
        set
        {
            m_CameraSettingsBack = value;
        }
    }

    // Confirmation popup stuff
    public GameObject m_CameraButtons;
	public GameObject m_SwitchCameraButton;
	public ConfirmationPopUp m_ConfirmationPopUp;

	/// <summary>
	/// Created at the end of Start, so ChoosePictureFromDeviceLibrary and ChoosePhotoSucceed need
	/// Start to have run first.
	/// </summary>
	private AndroidJavaClass m_PhotoPickerPlugin = null;
	// Use this for initialization
	protected override void Start ()
	{
        base.Start();
        m_CameraSettingsFront = DEFAULT_CAMERA_SETTINGS;
        m_CameraSettingsBack = 0;
        // m_CurrentCamera records this choice, and both the capture and its settings value
        // follow it.
        m_CurrentCamera = (m_StartWithFrontCamera)? CameraType.Front : CameraType.Back;

        if (!m_CameraTexture)
            Debug.LogWarning("You should assign a camera texture to the photo module");
        // Runs before capture starts, so with no cameras the buttons are hidden and any capture is
        // stopped at once.
        RefreshCameraCaptureAvailability();

        if(m_CameraFlash != null)
		{
			// With a flash, the picture is taken halfway through the effect and the popup opens
			// after it, so the flash frame is not in the captured image.
			m_CameraFlash.m_FlashMidway = FlashMidwayCallback;
			m_CameraFlash.m_FlashCompleted = FlashCompletedCallback;
		}

        if(m_PlayOnStart)
            StartCameraCapture();

        m_PhotoPickerPlugin = new AndroidJavaClass("com.Photo.PhotoPicker");
        // Registers this GameObject's name with the plugin so it can address its results to this
        // object.
        m_PhotoPickerPlugin.CallStatic("RegisterPhotoPickerCallbacks", gameObject.name);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        StopAllCoroutines();
        m_CameraTexture = null;
        m_PictureContainer = null;
        m_CameraFlash = null;
        m_CameraButtons = null;
        m_ConfirmationPopUp = null;
        m_SwitchCameraButton = null;
        m_PictureContainerDefaultMaterial = null;
    }
    #region MonoBehaviour Functions
    /// <summary>
    /// On resume, the availability refresh is restarted by name; stopping it first keeps two
    /// delayed refreshes from queuing when pause events repeat.
    /// </summary>
    private void OnApplicationPause(bool pause)
    {
        if (!pause)
        {
            StopCoroutine("WaitToRefreshCameraCaptureAvailability");
            StartCoroutine("WaitToRefreshCameraCaptureAvailability");
        }
        OnApplicationVisible(!pause);
    }

    void OnApplicationFocus(bool focus)
    {
        OnApplicationVisible(focus);
    }

    #endregion
    #region Observer Functions
    public override void OnNotify(ISubject aSubject, object aArgs)
	{
		// Only UIButton subjects are handled, and only on ButtonFire; the button's integer ID is
		// compared against the ButtonIDs values.
		if (aSubject as UIButton == true) 
		{
            ButtonComponent.ButtonState state = (ButtonComponent.ButtonState)aArgs;
            if (state == ButtonComponent.ButtonState.ButtonFire)
            {
                switch((aSubject as UIButton).m_UIButtonID)
                {
                    case ((int)ButtonIDs.StartCamera):
                        StartCameraCapture();
                        break;

                    case ((int)ButtonIDs.PauseCamera):
                        // PauseCamera works as a toggle; in any other camera state the press does
                        // nothing.
                        if (m_CameraTexture.CurrentState == CameraTexture.eStates.CameraIsCapturing)
                        {
                            PauseCameraCapture();
                        }
                        else if (m_CameraTexture.CurrentState == CameraTexture.eStates.CameraPaused)
                        {
                            ResumeCameraCapture();
                        }
                        break;

                    case ((int)ButtonIDs.StopCamera):
                        StopCameraCapture();
                        break;

                    case ((int)ButtonIDs.SwitchCamera):
                        SwitchCamera();
                        break;

                    case ((int)ButtonIDs.TakePicture):
                        TakePicture();
                        break;

                    case ((int)ButtonIDs.ChooseFromDeviceAlbum):
                        ChoosePictureFromDeviceLibrary();
                        break;

                    default:
                        break;
                }
            }
		}
	}
    #endregion
    #region Callbacks
    /// <summary>
    /// Expects "width;height", for example "640;480" gives a 640×480 ARGB32 texture. A missing part
    /// or a non-numeric value throws, and the exception is caught and only logged.
    /// </summary>
    protected virtual void ChoosePhotoSucceed(string param)
    {
        try
        {
            string[] msg = param.Split(';');

            int width = int.Parse(msg[0]);
            int height = int.Parse(msg[1]);

            // create a Texture2D for the android image (ARGB32 format)
            Texture2D texture = new Texture2D(width, height, TextureFormat.ARGB32, false);

            // apply changes
            texture.Apply(false, false);


            // The empty texture was applied first so it has a GPU-side object; its native handle
            // and size are what the plugin receives.
            int bufferTexture = texture.GetNativeTexturePtr().ToInt32();

            m_PhotoPickerPlugin.CallStatic("PhotoModuleBindTexture", bufferTexture, width, height);

            // Passed as not from camera, so the container fits the whole picture inside the
            // bounding box instead of filling it.
            m_PictureContainer.SetTexture(texture, false);

            texture = null;
        }
        catch (System.Exception e)
        {
            Debug.Log("exception in ReceiveImage: " + e.Message);
        }
    }

    protected virtual void ChoosePhotoCancel()
    {

    }
    #endregion
    #region Public Functions

    /// <summary>
    /// Counts every entry in WebCamTexture.devices and returns 0 when the list is null.
    /// </summary>
    public static int GetNumberOfInactiveCamerasOnDevice()
    {
        int numberOfCamerasOnDevice = 0;
        // can be null if on a second grab attempt after failure
        if (WebCamTexture.devices != null)
        {
            numberOfCamerasOnDevice = WebCamTexture.devices.Length;
        }

        return numberOfCamerasOnDevice;
    }

    public void StartCameraCapture()
    {
        m_CurrentCamera = (m_StartWithFrontCamera) ? CameraType.Front : CameraType.Back;
        // Must run before capture so both settings hold orientation defaults rather than zero.
        UpdateCameraSetings();

        if (m_CameraTexture)
        {
            if (m_CurrentCamera == CameraType.Front)
            {
                m_CameraTexture.StartCameraCapture(m_StartWithFrontCamera, m_CameraSettingsFront);
            }
            else
            {
                m_CameraTexture.StartCameraCapture(m_StartWithFrontCamera, m_CameraSettingsBack);
            }
        }
    }
    public void PauseCameraCapture()
    {
        if (m_CameraTexture)
        {
            m_CameraTexture.PauseCameraCapture();
        }
    }

    public void ResumeCameraCapture()
    {
        if (m_CameraTexture)
        {
            m_CameraTexture.ResumeCameraCapture();
        }
    }

    public void StopCameraCapture()
    {
        if (m_CameraTexture)
        {
            m_CameraTexture.StopCameraCapture();
        }
    }

    public void SwitchCamera()
    {
        if (m_CameraTexture)
        {
            // The current camera flips before the settings lookup, so the value passed belongs to
            // the camera being switched to.
            m_CurrentCamera = (m_CurrentCamera == CameraType.Front) ? CameraType.Back : CameraType.Front;
            m_StartWithFrontCamera = (m_CurrentCamera == CameraType.Front);
            UpdateCameraSetings();
            if (m_CurrentCamera == CameraType.Front)
            {
                m_CameraTexture.SwitchCamera(m_CameraSettingsFront);
            }
            else
            {
                m_CameraTexture.SwitchCamera(m_CameraSettingsBack);
            }
        }
    }

    /// <summary>
    /// With no flash, the picture is grabbed immediately and the confirmation popup opens at once.
    /// </summary>
    public virtual void TakePicture()
    {
        if(m_CameraFlash)
		{
			m_CameraFlash.CameraFlashStart();
		}
		else
		{
			FlashMidwayCallback();
			FlashCompletedCallback();
		}
	}	

	public void ChoosePictureFromDeviceLibrary()
	{
		// The result comes back asynchronously through the plugin, not as a return value here.
		m_PhotoPickerPlugin.CallStatic("ChoosePhoto");
	}

	public static bool IsDeviceLibraryResricted()
	{
		bool isRestricted = false;

		return isRestricted;
	}

	/// <summary>
	/// Returns 0 and logs when no camera texture is assigned, which
	/// RefreshCameraCaptureAvailability treats as no cameras.
	/// </summary>
	public int NumCamerasOnDevice()
	{
		if(m_CameraTexture)
		{
			return m_CameraTexture.NumCamerasOnDevice;
		}

		Debug.Log("Photo Module : You need to assign a camera texture to detect device");
		return 0;
	}

	// Returns the texture that the plugin currently returns from the last Picture taken or chosen from the device album
	public Texture2D GetFinalPicture()
	{
		if(m_PictureContainer)
		{
			return m_PictureContainer.GetTexture();
		}

		return null;
	}

	public virtual void AcceptPicture()
	{

	}

	public virtual void RetryPicture()
	{
		ResetPictureContainer();
	}

	/// <summary>
	/// SetTexture destroys the previous main texture, so the renderer is pointed back at the
	/// default material rather than left holding a destroyed texture.
	/// </summary>
	public void ResetPictureContainer()
	{
		if(m_PictureContainer)
		{
			// Need to reinitialize the texture because old one is destroyed
			Renderer renderer = m_PictureContainer.GetComponent<Renderer>();
			renderer.material = m_PictureContainerDefaultMaterial;
		}
	}
	#endregion
	#region Private Helper Functions

	/// <summary>
	/// Only settings still equal to zero are filled in. In portrait the front becomes FlipPictureY
	/// (8) and the back FlipCameraY (2). In landscape the front becomes 7 and the back stays 0.
	/// Once non-zero, a value is never recomputed, even if the orientation changes.
	/// </summary>
	private void UpdateCameraSetings()
	{
		if(!m_CameraTexture)
			return;

		if(m_CameraTexture.IsPortrait)
		{
			if(m_CameraSettingsFront == DEFAULT_CAMERA_SETTINGS)
                m_CameraSettingsFront = (int)(CameraSettings.FlipPictureY);

                if (m_CameraSettingsBack == DEFAULT_CAMERA_SETTINGS)
                    m_CameraSettingsBack = (int)(CameraSettings.FlipCameraY);
		}
		else
		{
			if(m_CameraSettingsFront == DEFAULT_CAMERA_SETTINGS)
			{
                m_CameraSettingsFront = (int)(CameraSettings.FlipCameraX | CameraSettings.FlipCameraY | CameraSettings.FlipPictureX);
            }
		}
	}

	/// <summary>
	/// Focus and pause events both end here, so losing focus pauses the preview and regaining it
	/// resumes it.
	/// </summary>
	private void OnApplicationVisible(bool visible)
	{
		if(m_CameraTexture != null)
		{
			if(visible)
			{
				ResumeCameraCapture();
			}
			else
			{
				PauseCameraCapture();
			}
		}
	}

    // Hack needed for Galaxy2 in order to detect every camera on device and set availiability (we delay the refresh by 1 frame)
    IEnumerator WaitToRefreshCameraCaptureAvailability()
    {
        yield return null;
        RefreshCameraCaptureAvailability();
    }

    // Effect to Confirm whether the user wants to use the photo or not
    protected void ShowConfirmationPopUp(bool state)
    {
        if (m_ConfirmationPopUp)
        {
            m_ConfirmationPopUp.ShowConfirmationPopUp(state);
        }
    }

    /// <summary>
    /// The thresholds differ: one camera shows the capture buttons but hides the switch button,
    /// because switching needs at least two. Zero cameras also stops any running capture.
    /// </summary>
    protected virtual bool RefreshCameraCaptureAvailability()
    {
        int numberOfCamerasOnDevice = NumCamerasOnDevice();
        if (numberOfCamerasOnDevice <= 0)
        {
            StopCameraCapture();
        }

        if (m_CameraButtons != null)
        {
            GameObjectPre4Support.SetActivePre4(m_CameraButtons, (numberOfCamerasOnDevice > 0));
        }

        if (m_SwitchCameraButton != null)
        {
            GameObjectPre4Support.SetActivePre4(m_SwitchCameraButton, (numberOfCamerasOnDevice > 1));
        }

        return numberOfCamerasOnDevice > 0;
    }

	protected virtual void FlashMidwayCallback()
	{
		if(m_CameraTexture)
		{
			// The image is handed to the container, which becomes its owner and destroys the
			// previous picture. The local is then dropped.
			Texture2D image = m_CameraTexture.TakePicture();
			if(image != null)
			{
				// Marked as from camera, so the container scales the picture to cover the bounding
				// box.
				m_PictureContainer.SetTexture(image, true);
				image = null;
			}
		} 
	}

	/// <summary>
	/// Runs after FlashMidwayCallback has set the picture: when the flash completes, or at once
	/// with no flash.
	/// </summary>
	protected virtual void FlashCompletedCallback()
	{
        ShowConfirmationPopUp(true);
	}
    #endregion
}
