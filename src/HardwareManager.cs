/*
 * Holds a single lazily created record of the running device: its type, memory size, screen
 * resolution class, aspect ratio and locale. All of these are read once, when the constructor runs
 * DetectHardwareInfo. The constructor fills a table from device type to memory in megabytes, which
 * memory comparisons and the low-end test look up. Orientation, connectivity, screen diagonal and
 * OS version are instead read from the platform on each call.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class HardwareManager
{
	/// <summary>
	/// Screen diagonal in inches above which IsTablet is true.
	/// </summary>
	private const float TABLET_MIN_SIZE = 6.0f;

	/// <summary>
	/// Longest screen side limits in pixels: up to 480 is 1X, up to 1536 is 2X, and anything larger
	/// is 4X.
	/// </summary>
	private const int RESOLUTION_BASE_1X = 480;
	private const int RESOLUTION_BASE_2X = 1536;

	private const string DEFAULT_LOCALE = "en_US";
	private const string DEFAULT_LANGUAGE = "EN";

	private const string INTERNAL_DEVICE_NAME_PREFIX = "LANDANO-";
	private const string INTERNAL_DEVICE_FILENAME = "internaldevice.json";

	/// <summary>
	/// Width-over-height ratios in landscape, comparable with ScreenRatio since that value is the
	/// longer side over the shorter.
	/// </summary>
	public const float RATIO_16_9 = 1.7777f;
	public const float RATIO_3_2 = 3.0f/2.0f;
	public const float RATIO_4_3 = 1.3333f;

	public enum eScreenResolutionType { REZ_1X, REZ_2X, REZ_4X };

	// Static Instantiation Of The Class
	private static HardwareManager m_Instance = null;

	// Advanced Device Detection
	private eScreenResolutionType m_ScreenResolutionType;
	private float m_ScreenRatio;

	// Locale and Language information
	private string m_HardwareLocale;
	private string m_HardwareLanguage;

	private int m_HardwareMemory;
	private DeviceType m_DeviceType;
	private Dictionary<DeviceType, int> m_DeviceMemoryMap = new Dictionary<DeviceType, int>();

	// Singleton pattern
	private HardwareManager()
	{
		// A second construction logs and returns early, leaving its own table empty and the
		// existing instance in place.
		if(m_Instance != null)
		{
			Debug.LogError("Cannot have two instances of the HardwareManager singleton.");
			return;
		}

		// Init the singleton instance to ourself
		m_Instance = this;

		// override that value on iOS devices since this isnt returned correctly
		m_DeviceMemoryMap.Add(DeviceType.Android, SystemInfo.systemMemorySize);

		//<128-MB
		m_DeviceMemoryMap.Add(DeviceType.iPhone, 128);
		m_DeviceMemoryMap.Add(DeviceType.iPhone3G, 128);
		m_DeviceMemoryMap.Add(DeviceType.iPodTouch1Gen, 128);
		m_DeviceMemoryMap.Add(DeviceType.iPodTouch2Gen, 128);

		//256-MB
		m_DeviceMemoryMap.Add(DeviceType.iPhone3GS, 256);
		m_DeviceMemoryMap.Add(DeviceType.iPodTouch3Gen, 256);
		m_DeviceMemoryMap.Add(DeviceType.iPodTouch4Gen, 256);

		//256-MB
		m_DeviceMemoryMap.Add(DeviceType.iPad1Gen, 256);

		//512-MB
		m_DeviceMemoryMap.Add(DeviceType.iPodTouch5Gen, 512);
		m_DeviceMemoryMap.Add(DeviceType.iPodTouchUnknown, 512);
		m_DeviceMemoryMap.Add(DeviceType.iPhone4, 512);
		m_DeviceMemoryMap.Add(DeviceType.iPhone4S, 512);

		//512-MB
		m_DeviceMemoryMap.Add(DeviceType.iPad2Gen, 512);
		m_DeviceMemoryMap.Add(DeviceType.iPadMini1Gen, 512);

		//1GB RAM
		m_DeviceMemoryMap.Add(DeviceType.iPadMini2Gen, 1024);
		m_DeviceMemoryMap.Add(DeviceType.iPad3Gen, 1024);
		m_DeviceMemoryMap.Add(DeviceType.iPad4Gen, 1024);
		m_DeviceMemoryMap.Add(DeviceType.iPadAir1, 1024);
		m_DeviceMemoryMap.Add(DeviceType.iPadUnknown, 1024);

		//1GB RAM
		m_DeviceMemoryMap.Add(DeviceType.iPhone5, 1024);
		m_DeviceMemoryMap.Add(DeviceType.iPhone5s, 1024);
		m_DeviceMemoryMap.Add(DeviceType.iPhone5c, 1024);
		m_DeviceMemoryMap.Add(DeviceType.iPhone6, 1024);
		m_DeviceMemoryMap.Add(DeviceType.iPhone6Plus, 1024);
		m_DeviceMemoryMap.Add(DeviceType.iPodTouch6Gen, 1024);
		m_DeviceMemoryMap.Add(DeviceType.iPadMini3Gen, 1024);
		m_DeviceMemoryMap.Add(DeviceType.iPhoneUnknown, 1024);

		//2GB RAM
		m_DeviceMemoryMap.Add(DeviceType.AppleTV, 2048);
		m_DeviceMemoryMap.Add(DeviceType.iPad5Gen, 2048);
		m_DeviceMemoryMap.Add(DeviceType.iPadAir2, 2048);
		m_DeviceMemoryMap.Add(DeviceType.iPadMini4Gen, 2048);
		m_DeviceMemoryMap.Add(DeviceType.iPhone6S, 2048);
		m_DeviceMemoryMap.Add(DeviceType.iPhone6SPlus, 2048);
		m_DeviceMemoryMap.Add(DeviceType.iPhone7, 2048);
		m_DeviceMemoryMap.Add(DeviceType.iPhone8, 2048);
		m_DeviceMemoryMap.Add(DeviceType.iPhoneSE1Gen, 2048);
		m_DeviceMemoryMap.Add(DeviceType.iPadPro10Inch1Gen, 2048);

		//3GB RAM
		m_DeviceMemoryMap.Add(DeviceType.iPhone7Plus, 3072);
		m_DeviceMemoryMap.Add(DeviceType.iPhone8Plus, 3072);
		m_DeviceMemoryMap.Add(DeviceType.iPhoneX, 3072);

		//4GB RAM
		m_DeviceMemoryMap.Add(DeviceType.iPadPro10Inch2Gen, 4096);
		m_DeviceMemoryMap.Add(DeviceType.iPadPro1Gen, 4096);
		m_DeviceMemoryMap.Add(DeviceType.iPadPro2Gen, 4096);

		//Unknown iOS
		m_DeviceMemoryMap.Add(DeviceType.iOSUnknown, 1024);
		m_DeviceMemoryMap.Add(DeviceType.Other, 1024);

		// Must follow the table fill, since DetectHardwareInfo looks up the detected type's memory
		// in it.
		DetectHardwareInfo();
	}

	~HardwareManager()
	{
		m_DeviceMemoryMap.Clear();
		m_DeviceMemoryMap = null;

		m_Instance = null;
	}

	// Singleton instance accessor
	public static HardwareManager Instance
	{
		get
		{
			// Create the instance if we haven't all ready
			if (m_Instance == null)
			{
				// The result is discarded because the constructor stores itself in m_Instance.
				new HardwareManager();
			}

			return m_Instance;
		}
	}

	public static bool IsInstanceNull
	{
		get { return m_Instance == null; }
	}

	public bool IsInternalDevice
	{
		get
		{
			// True when the device name starts with the internal prefix, checked without regard to
			// case, or when the internal marker file yields non-empty content.
			return HasDeviceNamePrefix(INTERNAL_DEVICE_NAME_PREFIX) || HasInternalDeviceFile();
		}
	}

	public float ScreenRatio { get { return m_ScreenRatio; } }

	public eScreenResolutionType ScreenResolutionType { get { return m_ScreenResolutionType; } }

	public string HardwareLocale { get { return m_HardwareLocale; } }

	/// <summary>
	/// Upper-cased on each read. SetHardwareLocale sets the value only to DEFAULT_LANGUAGE.
	/// </summary>
	public string HardwareLanguage { get {  return m_HardwareLanguage.ToUpper(); } }

	public DeviceType HardwareDeviceType { get { return m_DeviceType; } }

	public bool IsRunning1xResolution()
	{
		return m_ScreenResolutionType == eScreenResolutionType.REZ_1X;
	}

	public bool IsRunning2xResolution()
	{
		return m_ScreenResolutionType == eScreenResolutionType.REZ_2X;
	}

	public bool IsRunning4xResolution()
	{
		return m_ScreenResolutionType == eScreenResolutionType.REZ_4X;
	}


	public bool IsWorstOrEqualtInMemoryThen(DeviceType type)
	{
		// Compares against the table's figure for type, and a type absent from the table throws
		// KeyNotFoundException. Example: on Android with 2048 MB, iPhone4S gives 512 >= 2048,
		// which is false.
		return m_DeviceMemoryMap[type] >= m_HardwareMemory;
	}

	public bool IsWorstOrEqualInMemoryThen(int memorySize)
	{
		return memorySize >= m_HardwareMemory;
	}

	public bool IsLowEndDevice()
	{
		// Low end means memory at or below the iPhone4S table figure of 512 MB.
		return IsWorstOrEqualtInMemoryThen(DeviceType.iPhone4S);
	}

	public bool IsPortrait()
	{
		// Orientations outside the listed ones, such as face up or unknown, return false.
		bool bPortrait = false;

		if(Screen.orientation == ScreenOrientation.Portrait ||
			Screen.orientation == ScreenOrientation.PortraitUpsideDown)
		{
			bPortrait = true;
		}
		else if(Screen.orientation == ScreenOrientation.Landscape ||
			Screen.orientation == ScreenOrientation.LandscapeLeft ||
			Screen.orientation == ScreenOrientation.LandscapeRight)
		{
			bPortrait = false;
		}

		return bPortrait;
	}

	public bool DeviceHasCamera()
	{
		// Defaults to true, and only the listed types report no camera. Other, the type
		// SetDeviceType leaves for platforms other than Android, is among them.
		bool devicehasCamera = true;

		switch(m_DeviceType)
		{
		case DeviceType.iPodTouch1Gen:
		case DeviceType.iPodTouch2Gen:
		case DeviceType.iPodTouch3Gen:
		case DeviceType.iPad1Gen:
		case DeviceType.AppleTV:
		case DeviceType.Other:
			devicehasCamera = false;            
			break;
		}

		return devicehasCamera;
	}

	#region INTERNET CONNECTION
	public bool HasInternetConnection()
	{
		NetworkReachability internetStatus = Application.internetReachability;

		// NotReachable gives false; either carrier data or a local network counts as connected.
		return (internetStatus == NetworkReachability.ReachableViaCarrierDataNetwork || internetStatus == NetworkReachability.ReachableViaLocalAreaNetwork);
	}
	#endregion

	public Dictionary<string, string> GetDeviceInfo()
	{
		Dictionary<string, string> dict = new Dictionary<string, string>()
		{
			{ "Model", SystemInfo.deviceModel },
			{ "Operating System", SystemInfo.operatingSystem },
			{ "Processor Count", SystemInfo.processorCount.ToString() },
			{ "Processor Type", SystemInfo.processorType },
			{ "Approximate Memory (MB)", SystemInfo.systemMemorySize.ToString() },
			{ "Country Code", NativeLocale.GetCountryCode() }
		};

		return dict;
	}

	public float GetDeviceScreenSize()
	{
		float square_w = Screen.width * Screen.width;
		float square_h = Screen.height * Screen.height;

		// Applies Pythagoras to the pixel sizes, then divides by dots per inch to get inches.
		// Example: 1920 by 1080 at 440 dpi gives about 2203 pixels, about 5.0 inches, below the
		// tablet limit.
		float diagonal = Mathf.Sqrt(square_w + square_h);

		// Platforms reporting no dpi get 1.0, which IsTablet reports as not a tablet.
		if(Screen.dpi == 0)
		{
			return 1.0f;
		}
		
		float squareInch = diagonal / Screen.dpi;

		return squareInch;
	}

	public bool IsTablet()
	{
		return GetDeviceScreenSize() > TABLET_MIN_SIZE;
	}

	public float iOSVersion()
	{
		// iPhone OS 6
		// iOS 7, 8, etc

		float version = -1.0f;

		string os = SystemInfo.operatingSystem;

		// Both prefixes are stripped so the major version leads: iOS 8.1.2 becomes 8.1.2, which is
		// split on dots and parsed as 8.
		if(os.Contains("iOS"))
		{
			os = os.Replace("iOS ", string.Empty); //iOS 8.1.2                      
		}
		else
		{
			os = os.Replace("iPhone OS ", string.Empty);
		}

		string[] parts = os.Split('.');

		// A first segment that is not a number, as on other platforms, yields -1.
		if(!float.TryParse(parts[0], out version))
		{
			version = -1.0f;
		}

		return version;
	}

	#region INTERNAL_DEVICE_CHECK

	private static bool HasDeviceNamePrefix(string prefix)
	{
		bool hasInternalDeviceNamePrefix = false;
		
		string devicename = string.Empty;
		devicename = Utils.GetDeviceName();

		if(!string.IsNullOrEmpty(devicename))
		{
			// Case is ignored and the current culture is used; a null or empty name gives false.
			hasInternalDeviceNamePrefix = devicename.StartsWith(prefix, true, null);
		}
		
		return hasInternalDeviceNamePrefix;
	}

	private static bool HasInternalDeviceFile()
	{
		return !string.IsNullOrEmpty(Utils.RetrieveLocalFile(".LandanoGameFiles", INTERNAL_DEVICE_FILENAME));
	}

	#endregion

	#region HARDWARE_DETECTION

	/// <summary>
	/// Order matters here. SetDeviceType must run before the final memory lookup, which keys the
	/// table by m_DeviceType. Android and Other are both in the table, so the lookup finds a value,
	/// with Android's read from SystemInfo at construction.
	/// </summary>
	private void DetectHardwareInfo()
	{
		/// Basic information
		SetDeviceType();

		// Advanced information
		CalculateResolutionAndRatio();

		// Locale detection
		SetHardwareLocale();

		//Memory allocation
		m_HardwareMemory = m_DeviceMemoryMap[m_DeviceType];
	}

	private void SetHardwareLocale()
	{
		m_HardwareLocale = DEFAULT_LOCALE;
		m_HardwareLanguage = DEFAULT_LANGUAGE;

		// Outside Android the defaults stay. On Android only the locale is replaced, by a static
		// call to a native Java class whose wrapper is disposed right after.
		if(Application.platform == RuntimePlatform.Android)
		{
			AndroidJavaClass jc = new AndroidJavaClass("com.HardwareManager.LandanoHardwareManager");
			m_HardwareLocale = jc.CallStatic<string>("GetHardwareLocale");
			jc.Dispose();
		}
	}

	private void CalculateResolutionAndRatio()
	{
		// ratio
		float maxsize = Screen.width > Screen.height ? Screen.width : Screen.height;

		// Example: 1920 by 1080 has a longest side of 1920, above 1536, so it is REZ_4X; 1024 by
		// 768 gives REZ_2X.
		if(maxsize <= RESOLUTION_BASE_1X)
		{
			m_ScreenResolutionType = eScreenResolutionType.REZ_1X;
		}
		else if(maxsize <= RESOLUTION_BASE_2X)
		{                
			m_ScreenResolutionType = eScreenResolutionType.REZ_2X;
		}
		else
		{                
			m_ScreenResolutionType = eScreenResolutionType.REZ_4X;
		}

		// screen ratio
		float currentscreenratio = (float)Screen.width / (float)Screen.height;
		// Inverting in portrait keeps the ratio at or above 1: 1080 by 1920 gives 0.5625, inverted
		// to about 1.78.
		m_ScreenRatio = Screen.width > Screen.height ? currentscreenratio : 1 / currentscreenratio;
	}

	private void SetDeviceType()
	{
		// Android maps to DeviceType.Android. Any other platform keeps Other, since the iPhone
		// player branch sets nothing.
		DeviceType type = DeviceType.Other;

		if(Application.platform == RuntimePlatform.IPhonePlayer)
		{
		}
		else if(Application.platform == RuntimePlatform.Android)
		{
			type = DeviceType.Android;
		}

		m_DeviceType = type;
	}

	#endregion
}
