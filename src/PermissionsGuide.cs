using System.Collections.Generic;
using UnityEngine;

public class PermissionsGuide : View
{
    public GameObject m_Arrow;
    //  Each of these BoxColliders contain :
    //      "Text", SpriteRenderer,
    //      "Line Art", a sprite that works with the sprite renderer.
    public BoxCollider m_TopText;
    public BoxCollider m_LeftText;
    public BoxCollider m_RightText;
    public BoxCollider m_BottomText;

    #region Protected
    protected override void Awake()
    {
        base.Awake();

        var bounds = Permissions.NativePopupBounds;
        var buttonBounds = Permissions.NativeOkButtonBounds;

        var minViewPoint = CameraManager.Instance.GUICamera.ViewportToWorldPoint(Vector3.zero);
        var maxViewPoint = CameraManager.Instance.GUICamera.ViewportToWorldPoint(Vector3.one);

        m_TopText.transform.position = new Vector3(0.0f, (maxViewPoint.y + bounds.max.y) * 0.5f, m_TopText.transform.position.z);
        m_TopText.size = new Vector3(maxViewPoint.x - minViewPoint.x, Mathf.Abs(maxViewPoint.y - bounds.max.y), 1.0f);

        m_LeftText.transform.position = new Vector3((minViewPoint.x + bounds.min.x) * 0.5f, 0, m_LeftText.transform.position.z );
        m_LeftText.size = new Vector3(Mathf.Abs(bounds.min.x - minViewPoint.x), bounds.size.y, 1.0f);

        m_RightText.transform.position = new Vector3((maxViewPoint.x + bounds.max.x) * 0.5f, 0, m_RightText.transform.position.z);
        m_RightText.size = new Vector3(Mathf.Abs(maxViewPoint.x - bounds.max.x), bounds.size.y, 1.0f);

        m_BottomText.transform.position = new Vector3(0.0f, (minViewPoint.y + bounds.min.y) * 0.5f, m_BottomText.transform.position.z);
        m_BottomText.size = new Vector3(maxViewPoint.x - minViewPoint.x, Mathf.Abs(bounds.min.y - minViewPoint.y), 1.0f);

        if (null != m_Arrow)
        {
            m_Arrow.transform.position = new Vector3(buttonBounds.min.x - 20.0f, buttonBounds.min.y - 40.0f, m_Arrow.transform.position.z);
            m_Arrow.transform.up = buttonBounds.center - m_Arrow.transform.position;
        }

        if (FlowManager.IsInstanceNull)
        {
            OnViewLoaded(new Dictionary<string, object>());
        }
    }

    public override void OnViewLoaded(Dictionary<string, object> parameters)
    {
        base.OnViewLoaded(parameters);

        var cameraHasBeenAsked = Permissions.GetDeviceStatus(Permissions.eMediaType.CAMERA) == Permissions.eStatusType.UNKNOWN;
		bool requestMic = false;

        //  If the camera always requests the mic - then request the camera first
        if (cameraHasBeenAsked)
        {
            if (requestMic)
            {
                //  This, along with the line above, can be changed to request the mic pending
                //  a callback by the camera request.
                Permissions.RequestPermission(Permissions.eMediaType.CAMERA, gameObject.name, "RequestMicPermission");
            }
            else
            {
                //  If both do not need to be requested then let the native call
                //  call our callback once the permission request is complete.
                Permissions.RequestPermission(Permissions.eMediaType.CAMERA, gameObject.name, "OnPermissionsComplete");
            }
        }
        else if (requestMic)
        {
            RequestMicPermission();
        }
        else
        {
            OnPermissionsComplete();
        }
    }
    #endregion

    #region Protected Pend-Callbacks
    #region Pend-Callback
    protected virtual void RequestMicPermission()
    {
        Permissions.RequestPermission(Permissions.eMediaType.MIC, gameObject.name, "OnPermissionsComplete");
    }
    #endregion

    #region Callback
    protected virtual void OnPermissionsComplete()
    {
        FlowManager.Instance.TriggerAction( "CLOSE", null, null, UnityEngine.SceneManagement.LoadSceneMode.Additive);
    }
    #endregion
    #endregion
}
