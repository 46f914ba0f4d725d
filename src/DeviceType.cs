/// <summary>
/// The game's own device models, used by HardwareManager for memory classes and camera support.
/// Declared in the global namespace so that it is the DeviceType the global code sees, ahead of
/// UnityEngine.DeviceType.
/// </summary>
public enum DeviceType
{
	Other,
	Android,

	iPhone,
	iPhone3G,
	iPhone3GS,
	iPhone4,
	iPhone4S,
	iPhone5,
	iPhone5c,
	iPhone5s,
	iPhone6,
	iPhone6Plus,
	iPhone6S,
	iPhone6SPlus,
	iPhoneSE1Gen,
	iPhone7,
	iPhone7Plus,
	iPhone8,
	iPhone8Plus,
	iPhoneX,
	iPhoneUnknown,

	iPodTouch1Gen,
	iPodTouch2Gen,
	iPodTouch3Gen,
	iPodTouch4Gen,
	iPodTouch5Gen,
	iPodTouch6Gen,
	iPodTouchUnknown,

	iPad1Gen,
	iPad2Gen,
	iPad3Gen,
	iPad4Gen,
	iPad5Gen,
	iPadAir1,
	iPadAir2,
	iPadMini1Gen,
	iPadMini2Gen,
	iPadMini3Gen,
	iPadMini4Gen,
	iPadPro1Gen,
	iPadPro2Gen,
	iPadPro10Inch1Gen,
	iPadPro10Inch2Gen,
	iPadUnknown,

	AppleTV,
	iOSUnknown
}
