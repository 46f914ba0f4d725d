namespace RalvoRo
{
  /// <summary>
  /// The CameraManager cameras a BelnoTra canvas can be attached to.
  /// </summary>
  public enum eCameraTypes
  {
    MAIN,
    GUI
  }
}
