/*
 * Sets up the required canvas components. Awake points the canvas at CameraManager's GUI camera
 * when that instance exists, or at the main camera otherwise. Every enable reapplies the
 * configured render mode and resets the local z position to 0. IsTouchable maps onto the
 * CanvasGroup's blocksRaycasts, so turning it off stops raycasts reaching this canvas's elements
 * while leaving them visible.
 */
#region Using Statements
using UnityEngine;
using UnityEngine.UI;
#endregion

namespace TelraTia.BelnoTra
{
    [RequireComponent(typeof(Canvas))]
    [RequireComponent(typeof(CanvasGroup))]
    [RequireComponent(typeof(CanvasScaler))]
    [RequireComponent(typeof(GraphicRaycaster))]
    public class BUICanvas : MonoBehaviour, IBUIElement
    {
        #region Properties
        public bool IsTouchable
        {
            // Reads as true when no CanvasGroup was found.
            get { return GetIsTouchable(); }

            set { SetIsTouchable(value); }
        }
        #endregion

        #region Fields
        [SerializeField]
        private RenderMode m_RenderModeOnEnable = RenderMode.WorldSpace;

        private Canvas m_Canvas = null;
        private CanvasGroup m_CanvasGroup = null;
        #endregion

        #region Methods
        private void Awake()
        {
            m_Canvas = GetComponent<Canvas>();
            m_CanvasGroup = GetComponent<CanvasGroup>();
            // The camera is assigned once, so a GUI camera created after Awake is not picked up.
            m_Canvas.worldCamera = GetCamera();
        }

        private void OnEnable()
        {
            if (m_Canvas != null)
            {
                // The render mode is forced on every enable, overriding any change made while the
                // canvas was disabled.
                m_Canvas.renderMode = m_RenderModeOnEnable;

                SetDepth(0.0f);
            }
        }

        private Camera GetCamera()
        {
            Camera camera = Camera.main;

            if (CameraManager.IsInstanceNull == false)
            {
                camera = CameraManager.Instance.GUICamera;
            }

            return camera;
        }

        private bool GetIsTouchable()
        {
            bool isTouchable = true;

            if (m_CanvasGroup != null)
            {
                isTouchable = m_CanvasGroup.blocksRaycasts;
            }

            return isTouchable;
        }

        private void SetDepth(float depth)
        {
            if (m_Canvas != null)
            {
                Vector3 local = m_Canvas.transform.localPosition;
                local.z = depth;
                m_Canvas.transform.localPosition = local;
            }
        }

        private void SetIsTouchable(bool isTouchable)
        {
            if (m_CanvasGroup != null)
            {
                m_CanvasGroup.blocksRaycasts = isTouchable;
            }
        }
        #endregion
    }
}
