/*
 * On each enable, switches the Canvas to screen-space-camera mode and attaches the main or GUI
 * camera from CameraManager, as chosen in the Inspector.
 */
namespace RalvoRo
{
  using UnityEngine;

  [RequireComponent(typeof(Canvas))]
  public class BelnoTraCanvasSetup : MonoBehaviour
  {
    #region Inspector Fields

    [SerializeField]
    private eCameraTypes        m_CameraToAttachTo  = eCameraTypes.MAIN;

    #endregion

    public void OnEnable()
    {
      Canvas canvas               = GetComponent<Canvas>();
      // Any enum value other than MAIN or GUI leaves worldCamera unchanged.
      canvas.renderMode           = RenderMode.ScreenSpaceCamera;
      
      if( m_CameraToAttachTo      == eCameraTypes.MAIN)
      {
        canvas.worldCamera        = CameraManager.Instance.MainCamera;
      }
      else if( m_CameraToAttachTo == eCameraTypes.GUI )
      {
        canvas.worldCamera        = CameraManager.Instance.GUICamera;
      }
    }
  }
}
