/// <summary>
/// Flags of CameraTexture's mirroring: the live camera image and the picture taken from it may each
/// be flipped horizontally or vertically.
/// </summary>
[System.Flags]
public enum eCameraSettings
{
	NONE = 0,
	INVERT_CAMERA_X = 1,
	INVERT_CAMERA_Y = 2,
	INVERT_PICTURE_X = 4,
	INVERT_PICTURE_Y = 8
}
