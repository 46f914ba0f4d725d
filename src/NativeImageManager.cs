using UnityEngine;
using System;

public class NativeImageManager : MonoBehaviour
{   //Instance of class should be contained in a game object called NativeImageManager
    //If it does not exist, the NativeImageManager will create the instance
    private static NativeImageManager m_Instance;
    
    public static NativeImageManager Instance
    {
        get
        {
            //Singleton: Should only ever be one of this class in the app. Needed for callbacks from the native plugins
            if (m_Instance == null)
            {
                GameObject gameObject = GameObject.Find("NativeImageManager");
                if(gameObject == null)
                {
                    gameObject = new GameObject("NativeImageManager");
                    gameObject.AddComponent<NativeImageManager>();
                }

                m_Instance = gameObject.GetComponent<NativeImageManager>();
            }
            return m_Instance;
        }
    }

    public static bool IsInstanceNull
    {
        get
        {
            return m_Instance == null;
        }
    }

    private event Action<Permissions.eStatusType> m_OnPhotosAuthorization;
    private const string TEMP_IMAGE_FOLDER = "/Sharing/";
    public Action<Permissions.eStatusType> OnPhotosAuthorization {
        get { return m_OnPhotosAuthorization; }
        set { m_OnPhotosAuthorization = value; }
    }

    public ImageSaveResult ImageSaveResultCallback
    {
        get { return m_ImageSaveResult; }
        set { m_ImageSaveResult = value; }
    }

    public string ImageToSaveName
    {
        get { return m_ImageToSaveName; }
    }
    public Texture2D ImageToSave
    {
        get { return m_ImageToSave; }
    }

    public delegate void ImageSaveResult(eImageSaveResult result);
    public enum eAuthorizationStatus
    {
        NotDetermined = 0,
        Restricted = 1,
        Denied = 2,
        Authorized = 3
    };
    
    public enum eImageSaveResult
    {
        SUCCESS,
        FAILURE
    };

    private ImageSaveResult m_ImageSaveResult;

    private Texture2D m_ImageToSave;
    private string m_ImageToSaveName;
    
    //Awake is used instead of start to instantiate, as some of the plugins will start their own procedures with start
    //e.g. requesting permissions on iOS upon NIG creation

    private void Awake()
    {
        if(m_Instance == null)
        {
            m_Instance = this;
        }

        DontDestroyOnLoad(this);
        NativeImageWorker_Android.Init(gameObject.name);
    }

    private void OnDestroy()
    {
        m_ImageToSave = null;
        m_ImageToSaveName = null;
        NativeImageWorker_Android.Destroy();
    }
    
	public void SaveImageToLibrary(Texture2D image, string imageName)
	{
        Permissions.eMediaType mediaType = Permissions.eMediaType.PHOTO;
#if UNITY_ANDROID
        mediaType = Permissions.eMediaType.STORAGE;
#endif

        if(Permissions.GetDeviceStatus(mediaType) == Permissions.eStatusType.GRANTED)
        {
            string photosPath = NativeImageWorker_Android.GetPhotoGalleryPath();
            DateTime curTime = DateTime.Now;
            string theTime = curTime.ToString("yyyy-MM-dd_HH-mm-ss");
            string filename = imageName + theTime;
            string savedImagePath = SaveImageToLocation(image, filename, photosPath);
            NativeImageWorker_Android.ScanImage(savedImagePath);

        }
        else
        {
            m_ImageToSave = image;
            m_ImageToSaveName = imageName;
            Permissions.RequestPermission(mediaType, gameObject.name, "OnAuthorizationCallback");
        }
	}

    private string SaveImageToLocation(Texture2D image, string imageName, string imagePath)
    {

        System.Text.StringBuilder imageSaveDirectory = new System.Text.StringBuilder(imagePath);
        imageSaveDirectory.Append(TEMP_IMAGE_FOLDER);

        if (!System.IO.Directory.Exists(imageSaveDirectory.ToString()))
        {
            System.IO.Directory.CreateDirectory(imageSaveDirectory.ToString());
        }

        //A file should never be created here normally, but if this method is called while another is pending, it can cause modification errors
        //Thus if something is saving on either platform it it must be removed first
        string filePath = imageSaveDirectory.ToString() + imageName + ".png";
        if(System.IO.File.Exists(filePath))
        {
            System.IO.File.Delete(filePath);
        }

        imageSaveDirectory.Append(imageName).Append(".png");
        System.IO.File.WriteAllBytes(imageSaveDirectory.ToString(), image.EncodeToPNG());
        return imageSaveDirectory.ToString();
    }
    
    //Callback from native image manager plugins
    private void SaveResult(String saveResult)
    {
        NativeImageManager.eImageSaveResult result;
        
        try
        {
            result = (NativeImageManager.eImageSaveResult)Enum.Parse(typeof(NativeImageManager.eImageSaveResult),saveResult);
        }
        catch (ArgumentException)
        {
            Debug.LogWarning("The result: " + saveResult + " for saving an image on the device isn't valie");
            result = NativeImageManager.eImageSaveResult.FAILURE;
        }
        
        if(m_ImageSaveResult != null)
        {
            m_ImageSaveResult(result);
        }
    }

    //Callback for when authorisation is asynchronous, name should not be changed, as workers rely on it
    private void OnAuthorizationCallback(String result)
    {
		Permissions.eStatusType authorizationStatus = Permissions.eStatusType.UNKNOWN;

		if(Enum.IsDefined(typeof(Permissions.eStatusType), result))
		{
            authorizationStatus = (Permissions.eStatusType)Enum.Parse(typeof(Permissions.eStatusType), result);
		}
       
		if (m_OnPhotosAuthorization != null)
        {
			m_OnPhotosAuthorization(authorizationStatus);
        }
    }
}
