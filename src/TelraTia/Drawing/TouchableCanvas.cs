/*
 * Turns touches into strokes drawn on the canvas texture. Per-finger state lives in parallel
 * arrays indexed by finger id, sized by TouchManager's maximum touch count in Awake. Start
 * registers a TouchableComponent whose handler delivers began, moved and ended events. Began
 * resolves the camera, converts the screen point to texture coordinates and stamps a point. Moved
 * draws a straight or smooth segment from the finger's last texture position, and ended resets the
 * smoothing state. Each event then notifies observers.
 */
using UnityEngine;

namespace TelraTia.Drawing
{
    /// <summary>
    /// A canvas that can accept the singles touch: BEGIN, MOVED, ENDED.
    /// </summary>
    public class TouchableCanvas : Canvas, ITouchable
    {
        [Header("Touchable")]
        public TouchHandler.Priority m_TouchPriority = TouchHandler.Priority.Lowest;
        public bool m_HandleMultipleTouch = true;
        [Tooltip("Functionality only available when HandleMultipleTouch is TRUE.")]
        public bool m_CancelPreviousTouches = true;
        /// <summary>
        /// These four settings are copied to the touch handler once in Start, so changing them
        /// later has no effect on it.
        /// </summary>
        public bool m_SwallowsTouches;
        public string m_CameraKey;
        public Vector2 m_TouchOffset;
        [SerializeField]
        protected bool m_IsEnabled = true;

        protected TouchableComponent m_TouchableComponent;
        protected Vector3[] m_ScreenPositions;
        protected Vector3[] m_TexturePositions;
        protected Vector2[] m_LastCanvasPositions;
        protected Vector3[] m_LastTouchPositions;
        protected Vector3[] m_LastTouchPositionsOfSelectedCamera;
        protected bool[] m_WasLastTouchesInsideTexture;
        protected Vector2[] m_BezierLastDirections;
        protected Vector2[] m_LastDirections;
        protected Camera m_Camera;

        public bool IsEnabled
        {
            get
            {
                return m_IsEnabled;
            }
            set
            {
                m_IsEnabled = value;
                if (m_IsEnabled == false)
                {
                    if (m_TouchableComponent != null)
                    {
                        m_TouchableComponent.getTouchHandler().CancelAllTouches();
                    }
                }
            }
        }

        /// <summary>
        /// This property and the other single-value Last* properties report finger 0 only.
        /// </summary>
        public bool WasLastTouchInsideTexture
        {
            get
            {
                return m_WasLastTouchesInsideTexture[0];
            }
        }

        public bool WasLastTouchesInsideTexture
        {
            get
            {
                return true;
            }
        }

        public Vector2 LastCanvasPosition
        {
            get
            {
                return m_LastCanvasPositions[0];
            }
        }

        public Vector3 LastTouchPosition
        {
            get
            {
                return m_LastTouchPositions[0];
            }
        }

        public Vector3[] LastTouchPositions
        {
            get
            {
                return m_LastTouchPositions;
            }
        }

        public Vector3 LastTouchPositionOfSelectedCamera
        {
            get
            {
                return m_LastTouchPositionsOfSelectedCamera[0];
            }
        }

        /// <summary>
        /// Any finger id used later must be below MaxTouchesCount, because every per-finger array
        /// is indexed by it without a range check.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();

            // Let's create an array of positions of size of MAX_TOUCHES
            int touchesCount = TouchManager.Instance.MaxTouchesCount;
            m_ScreenPositions = new Vector3[touchesCount];
            m_TexturePositions = new  Vector3[touchesCount];
            m_LastCanvasPositions = new Vector2[touchesCount];
            m_LastTouchPositions = new Vector3[touchesCount];
            m_LastTouchPositionsOfSelectedCamera = new Vector3[touchesCount];
            m_WasLastTouchesInsideTexture = new bool[touchesCount];
            m_BezierLastDirections = new Vector2[touchesCount];
            m_LastDirections = new Vector2[touchesCount];
            for (int i = 0; i < touchesCount; i++)
            {
                m_ScreenPositions[i] = Vector3.zero;
                m_TexturePositions[i] = Vector3.zero;
                m_LastCanvasPositions[i] = Vector2.zero;
                m_LastTouchPositions[i] = Vector3.zero;
                m_LastTouchPositionsOfSelectedCamera[i] = Vector3.zero;
                m_WasLastTouchesInsideTexture[i] = false;
                m_BezierLastDirections[i] = Vector2.zero;
                m_LastDirections[i] = Vector2.zero;
            }
        }

        protected override void Start()
        {
            base.Start();

            // Registration happens in Start rather than Awake, so touches cannot arrive before the
            // per-finger arrays exist. OnDestroy unregisters it again.
            m_TouchableComponent = new TouchableComponent(this, true);
            m_TouchableComponent.RegisterTouchComponent(m_TouchPriority);
            m_TouchableComponent.getTouchHandler().m_swallowsTouches = m_SwallowsTouches;
            m_TouchableComponent.getTouchHandler().m_HandleMultipleTouch = m_HandleMultipleTouch;
            m_TouchableComponent.getTouchHandler().m_CancelPreviousTouches = m_CancelPreviousTouches;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            if (m_TouchableComponent != null)
            {
                m_TouchableComponent.UnregisterTouchComponent();
            }
        }

        /// <summary>
        /// Converts the screen position to the texture position.
        /// </summary>
        /// <returns>The screen position to the texture position.</returns>
        /// <param name="screenPosition">Screen position.</param>
        /// <param name="camera">Camera.</param>
        /// <param name="isInsideTexture">If set to <c>true</c> is inside texture.</param>
        public Vector2 ToTexturePosition(Vector2 screenPosition, Camera camera, ref bool isInsideTexture, int fingerId = 0)
        {
            isInsideTexture = true;
            m_TexturePositions[fingerId].x = 0;
            m_TexturePositions[fingerId].y = 0;

            if (camera != null && m_Renderer != null)
            {
                m_ScreenPositions[fingerId].x = screenPosition.x;
                m_ScreenPositions[fingerId].y = screenPosition.y;

                Vector3 worldPosition = camera.ScreenToWorldPoint(m_ScreenPositions[fingerId]);
                worldPosition = new Vector3(worldPosition.x + m_TouchOffset.x, worldPosition.y + m_TouchOffset.y, worldPosition.z);

                m_TexturePositions[fingerId] = WorldPositionToTexturePosition(worldPosition, camera, ref isInsideTexture);
            }

            return m_TexturePositions[fingerId];
        }

        #region Hooks
        /// <summary>
        /// Called when the touch BEGAN.
        /// Hook method to allow subclasses to do some logic.
        /// </summary>
        /// <param name="position">Position.</param>
        protected virtual void OnTouchBegan(Vector2 position)
        {
        }
        #endregion

        #region ITouchable implementation
        /// <summary>
        /// Implement this method to receive events on
        /// every touch BEGAN.
        /// </summary>
        /// <param name="evt">Evt.</param>
        public virtual bool OnTouchBegan(TouchEvent evt)
        {
            if (!IsEnabled)
            {
                return false;
            }

            bool isInsideTexture = true;

            // The camera is resolved once and cached: the main camera when no key is set,
            // otherwise the keyed camera. Later key changes are ignored, and OnTouchMoved relies
            // on this cached value.
            if (m_Camera == null)
            {
                if (string.IsNullOrEmpty(m_CameraKey))
                {
                    m_Camera = CameraManager.Instance.MainCamera;
                }
                else
                {
                    m_Camera = CameraManager.Instance[m_CameraKey];
                }
            }

            // Records the touch in two world spaces, through the GUI camera and through the
            // selected camera, for the Last* properties.
            m_LastTouchPositions[evt.fingerId] = CameraManager.Instance.GUICamera.ScreenToWorldPoint(evt.position);
            m_LastTouchPositionsOfSelectedCamera[evt.fingerId] = m_Camera.ScreenToWorldPoint(evt.position);

            m_LastCanvasPositions[evt.fingerId] = ToTexturePosition(evt.position, m_Camera, ref isInsideTexture, evt.fingerId);

            if (isInsideTexture)
            {
                OnTouchBegan(m_LastCanvasPositions[evt.fingerId]);
                // A segment whose start and end are the same point, so a tap leaves a dot even if
                // the finger never moves.
                RenderLine(m_LastCanvasPositions[evt.fingerId], m_LastCanvasPositions[evt.fingerId]);
            }

            m_WasLastTouchesInsideTexture[evt.fingerId] = isInsideTexture;
            NotifyObservers(TouchableComponent.TouchableComponentState.TouchBegan);
            return true;
        }

        /// <summary>
        /// Implement this method to receive events on
        /// every touch MOVED.
        /// </summary>
        /// <param name="evt">Evt.</param>
        public virtual void OnTouchMoved(TouchEvent evt)
        {
            bool isInsideTexture = true;
            Vector2 position = ToTexturePosition(evt.position, m_Camera, ref isInsideTexture, evt.fingerId);

            // Draws when either the new or the previous sample is inside. A stroke leaving the
            // texture still draws up to its first outside point, and one re-entering draws from
            // its last outside point. Segments entirely outside are skipped.
            if (isInsideTexture || m_WasLastTouchesInsideTexture[evt.fingerId])
            {
                if (m_UseSmoothLine)
                {
                    RenderSmoothLine(m_LastCanvasPositions[evt.fingerId], position, ref m_BezierLastDirections[evt.fingerId], ref m_LastDirections[evt.fingerId]);
                    // After the finger leaves the texture, the curve state is cleared so re-entry
                    // starts a fresh curve rather than bending from the old direction.
                    if (!isInsideTexture)
                    {
                        ResetRenderSmoothLine(ref m_BezierLastDirections[evt.fingerId], ref m_LastDirections[evt.fingerId]);
                    }
                }
                else
                {
                    RenderLine(m_LastCanvasPositions[evt.fingerId], position); 
                }
            }

            // Updated only after drawing, because the test above needs the previous sample's flag.
            m_WasLastTouchesInsideTexture[evt.fingerId] = isInsideTexture;

            m_LastTouchPositions[evt.fingerId] = CameraManager.Instance.GUICamera.ScreenToWorldPoint(evt.position);
            m_LastTouchPositionsOfSelectedCamera[evt.fingerId] = m_Camera.ScreenToWorldPoint(evt.position);

            m_LastCanvasPositions[evt.fingerId] = position;
            NotifyObservers(TouchableComponent.TouchableComponentState.TouchMoved);
        }

        /// <summary>
        /// Implement this method to receive events on
        /// every touch ENDED.
        /// </summary>
        /// <param name="evt">Evt.</param>
        public virtual void OnTouchEnded(TouchEvent evt)
        {
            // Clears the smoothing state so the finger's next stroke doesn't continue the old
            // curve. Last positions are kept.
            ResetRenderSmoothLine(ref m_BezierLastDirections[evt.fingerId], ref m_LastDirections[evt.fingerId]);
            NotifyObservers(TouchableComponent.TouchableComponentState.TouchEnded);
        }
        #endregion
    }
}
