using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// The TouchManager manages all TouchHandlers
/// </summary>
public class TouchManager : SingletonComponent<TouchManager>
{
	const string QUAREMEX_TAG = "TOUCHMANAGER";
	
    public event Action<TouchEvent> OnTouchBegan;
    public event Action<TouchEvent> OnTouchMoved;
    public event Action<TouchEvent> OnTouchEnded;

    [SerializeField]
    private List<Camera> m_Cameras = new List<Camera>();

    private List<TouchHandler> m_TouchHandlers = new List<TouchHandler>();
    private Dictionary<GameObject, TouchHandler> m_GameObjectTouchHandlerMap = new Dictionary<GameObject, TouchHandler>();
    private List<TouchHandler> m_ActiveTouchHandlers = new List<TouchHandler>();
    private List<TouchHandler> m_ActiveTouchHandlersToRemove = new List<TouchHandler>();
    private List<TouchHandler> m_AllowedTouchHandlers = new List<TouchHandler>();

    private Dictionary<int, List<sTouchHit>> m_PreviousTouchHits = new Dictionary<int, List<sTouchHit>>();
    private List<sTouchHit> m_TouchHits = new List<sTouchHit>();

    private bool m_IsHandlingTouches = true;

    private Vector3 m_PreviousMousePosition;
    private float m_PreviousTouchTimestamp;
    private int m_DefaultMouseId;
    private int m_MaxTouchesCount = 5;

    public bool IsHandlingTouches
    {
        get { return m_IsHandlingTouches; }
        set { SetIsHandlingTouches(value); }
    }

    public int MaxTouchesCount
    {
        get { return m_MaxTouchesCount; }
        set { m_MaxTouchesCount = value; }
    }

    private void Update()
    {
        if (!m_IsHandlingTouches || IsAppleTV())
        {
            return;
        }

        UpdateTouchInput();
    }

    protected override void Initialize()
    {
        base.Initialize();

        if (m_Cameras.Count == 0)
        {
            m_Cameras.Add(Camera.main);
        }
    }

    public override void Clear()
    {
        base.Clear();

        ClearTouchManager();
    }

    public void AddTouchHandler(TouchHandler touchHandler)
    {
        if (m_TouchHandlers.Contains(touchHandler) || m_GameObjectTouchHandlerMap.ContainsKey(touchHandler.m_delegate.Owner))
        {
            Debudge.LogWarning(QUAREMEX_TAG, "Didn't add touch handler on gameobject " + touchHandler.m_delegate.Owner.name +" since it was already registered!");
            return;
        }

        m_TouchHandlers.Add(touchHandler);
        m_GameObjectTouchHandlerMap.Add(touchHandler.m_delegate.Owner, touchHandler);
    }

    public void RemoveTouchHandler(TouchHandler touchHandler)
    {
        if (m_TouchHandlers.Contains(touchHandler))
        {
            m_TouchHandlers.Remove(touchHandler);
        }

		if (touchHandler.m_delegate != null)
		{
	        if (m_GameObjectTouchHandlerMap.ContainsKey(touchHandler.m_delegate.Owner))
	        {
	            m_GameObjectTouchHandlerMap.Remove(touchHandler.m_delegate.Owner);
	        }
		}

        if (m_ActiveTouchHandlers.Contains(touchHandler) && !m_ActiveTouchHandlersToRemove.Contains(touchHandler))
        {
            m_ActiveTouchHandlersToRemove.Add(touchHandler);
        }
    }

    public void AddCamera(Camera camera)
    {
        if (!m_Cameras.Contains(camera))
        {
            m_Cameras.Add(camera);
        }
    }

    public void CancelAllTouches()
    {
        for (int index = 0; index < m_TouchHandlers.Count; index++)
        {
            TouchHandler touchHandler = m_TouchHandlers[index];

            if (touchHandler != null)
            {
                touchHandler.CancelAllTouches();
            }
        }
    }

    public List<sTouchHit> GetRaycastHitsList(int fingerId)
    {
        return m_PreviousTouchHits[fingerId];
    }

    public bool HasCamera(Camera camera)
    {
        return m_Cameras.Contains(camera);
    }

    public void RemoveCamera(Camera cameraToRemove)
    {
        m_Cameras.Remove(cameraToRemove);
    }

    public void AddToAllowableTouches(TouchHandler touchHandler)
    {
        if (!m_AllowedTouchHandlers.Contains(touchHandler))
        {
            m_AllowedTouchHandlers.Add(touchHandler);
        }
    }

    public void AddToAllowableTouches(List<TouchHandler> touchHandlers)
    {
        for (int i = 0; i < touchHandlers.Count; ++i)
        {
            AddToAllowableTouches(touchHandlers[i]);
        }
    }

    public void RemoveFromAllowableTouches(TouchHandler touchHandler)
    {
        if (m_AllowedTouchHandlers.Contains(touchHandler))
        {
            m_AllowedTouchHandlers.Remove(touchHandler);
        }
    }

    public void RemoveFromAllowableTouches(List<TouchHandler> touchHandlers)
    {
        for (int i = 0; i < touchHandlers.Count; ++i)
        {
            RemoveFromAllowableTouches(touchHandlers[i]);
        }
    }

    public void ClearAllowableTouches()
    {
        m_AllowedTouchHandlers.Clear();
    }

    protected RaycastHit[] SimulateRenderTextureRaycastAll(Camera camera, Vector3 inputPosition)
    {
        // Orthographic camera code for Render Textures

        if (camera.orthographic)
        {
            Vector3 viewportPoint = new Vector3((inputPosition.x / Screen.width) - 0.5f, (inputPosition.y / Screen.height) - 0.5f, 0.0f);

            float tempSize = camera.orthographicSize * 2;
            float screenSize = tempSize * (Screen.width / (float)Screen.height);

            Vector3 worldPointInView = new Vector3(viewportPoint.x * screenSize, viewportPoint.y * tempSize, 0.0f);

            Vector3 rayPosition = camera.transform.TransformPoint(worldPointInView);
            RaycastHit[] hits = Physics.RaycastAll(rayPosition, camera.transform.forward, Mathf.Infinity);

            return hits;
        }

        Debug.LogWarning("RenderTexture RaycastAll() is currently unsupported when using perspective cameras.");

        return new RaycastHit[0];
    }

    protected void UpdateTouchInput(Func<TouchEvent, TouchEvent> touchEventModifier = null)
    {
        if (IsEditorOrDesktop())
        {
            TouchEvent currentTouchEvent = GetMouseTouchEvent(touchEventModifier);
            HandleTouchEvent(currentTouchEvent);
        }
        else
        {
            int touchesToProcess = Mathf.Min(Input.touchCount, m_MaxTouchesCount);

            for (int idx = 0; idx < touchesToProcess; ++idx)
            {
                Touch currentTouch = Input.GetTouch(idx);
                TouchEvent currentTouchEvent = TouchToTouchEvent(currentTouch, touchEventModifier);
                HandleTouchEvent(currentTouchEvent);
            }
        }

        // Clean out active touch handlers that have ended
        for (int idx = 0; idx < m_ActiveTouchHandlersToRemove.Count; ++idx)
        {
            if (m_ActiveTouchHandlers.Contains(m_ActiveTouchHandlersToRemove[idx]))
            {
                m_ActiveTouchHandlers.Remove(m_ActiveTouchHandlersToRemove[idx]);
            }
        }

        m_ActiveTouchHandlersToRemove.Clear();
    }

    private void ClearTouchManager()
    {
        m_TouchHandlers.Clear();
        m_TouchHits.Clear();
        m_ActiveTouchHandlers.Clear();
        m_ActiveTouchHandlersToRemove.Clear();
        m_GameObjectTouchHandlerMap.Clear();
        m_AllowedTouchHandlers.Clear();
    }

    private void Collider2DToTouchHits(TouchEvent touchEvent, Collider2D[] collider2Ds, Camera camera, List<sTouchHit> touchHits)
    {
        for (int i = 0; i < collider2Ds.Length; ++i)
        {
            Collider2D curCollider = collider2Ds[i];

            if (m_GameObjectTouchHandlerMap.ContainsKey(curCollider.gameObject))
            {
                TouchHandler touchHandler = m_GameObjectTouchHandlerMap[curCollider.gameObject];
                sTouchHit curHit = new sTouchHit(touchEvent.fingerId, touchHandler.priority, curCollider, camera);
                touchHits.Add(curHit);
            }
        }
    }

    private TouchEvent GetMouseTouchEvent(Func<TouchEvent, TouchEvent> modifier = null)
    {
        TouchEvent curMouseTouchEvent = new TouchEvent();
        curMouseTouchEvent.deltaPosition = Input.mousePosition - m_PreviousMousePosition;
        curMouseTouchEvent.deltaTime = Time.realtimeSinceStartup - m_PreviousTouchTimestamp;
        curMouseTouchEvent.fingerId = m_DefaultMouseId;
        curMouseTouchEvent.phase = GetMouseTouchPhase();
        curMouseTouchEvent.position = Input.mousePosition;
        curMouseTouchEvent.tapCount = 1;

        if (modifier != null)
        {
            curMouseTouchEvent = modifier(curMouseTouchEvent);
        }

        m_PreviousTouchTimestamp = Time.realtimeSinceStartup;
        m_PreviousMousePosition = Input.mousePosition;

        return curMouseTouchEvent;
    }

    private TouchPhase GetMouseTouchPhase()
    {
        if (Input.GetMouseButtonDown(m_DefaultMouseId))
        {
            if(IsTouchWithinCameraBounds(Input.mousePosition))
            {
                return TouchPhase.Began;
            }
        }
        else if (Input.GetMouseButtonUp(m_DefaultMouseId))
        {
            return TouchPhase.Ended;
        }
        else if (Input.GetMouseButton(m_DefaultMouseId))
        {
            if (Input.mousePosition != m_PreviousMousePosition)
            {
                return TouchPhase.Moved;
            }
            else
            {
                return TouchPhase.Stationary;
            }
        }

        return TouchPhase.Canceled;
    }

    private List<sTouchHit> GetTouchHits(TouchEvent touchEvent)
    {
        List<sTouchHit> touchHits = new List<sTouchHit>();

        for (int i = 0; i < m_Cameras.Count; ++i)
        {
            Camera camera = m_Cameras[i];

            // Simulate touch
            // If it is a texture camera that is orthographic, make a touch event and hit list

            if (camera != null && camera.gameObject.activeInHierarchy)
            {
                if (camera.targetTexture == null)
                {
                    Ray ray = camera.ScreenPointToRay(touchEvent.position);
                    RaycastHit[] raycastHits = Physics.RaycastAll(ray, Mathf.Infinity, camera.cullingMask);
                    RaycastToTouchHits(touchEvent, raycastHits, touchHits);
                    Vector3 collider2DPosition = camera.ScreenToWorldPoint(touchEvent.position);
                    Collider2D[] collider2DHits = Physics2D.OverlapPointAll(collider2DPosition, camera.cullingMask);
                    Collider2DToTouchHits(touchEvent, collider2DHits, camera, touchHits);
                }
                else
                {
                    if (camera.orthographic)
                    {
                        RaycastHit[] raycastHits = SimulateRenderTextureRaycastAll(camera, touchEvent.position);
                        RaycastToTouchHits(touchEvent, raycastHits, touchHits);
                    }
                }
            }
        }

        // Sort from highest priority to lowest priority
        touchHits.Sort();

        return touchHits;
    }

    private void HandleEvents(TouchEvent touchEvent)
    {
        if (touchEvent.phase == TouchPhase.Began)
        {
            if (OnTouchBegan != null)
            {
                OnTouchBegan(touchEvent);
            }
        }
        else if (touchEvent.phase == TouchPhase.Moved)
        {
            if (OnTouchMoved != null)
            {
                OnTouchMoved(touchEvent);
            }
        }
        else if (touchEvent.phase == TouchPhase.Ended)
        {
            if (OnTouchEnded != null)
            {
                OnTouchEnded(touchEvent);
            }
        }
    }

    private void HandleTouchEvent(TouchEvent touchEvent)
    {
        // Fire Global Touch Events
        HandleEvents(touchEvent);

        if (touchEvent.phase == TouchPhase.Began)
        {
            m_PreviousTouchHits[touchEvent.fingerId] = GetTouchHits(touchEvent);
            m_TouchHits = m_PreviousTouchHits[touchEvent.fingerId];
        }

        for (int index = 0; index < m_TouchHits.Count; ++index)
        {
            sTouchHit currentHit = m_TouchHits[index];

            if (currentHit.ColliderTransform != null && m_GameObjectTouchHandlerMap.ContainsKey(currentHit.ColliderTransform.gameObject))
            {
                TouchHandler currentTouchHandler = m_GameObjectTouchHandlerMap[currentHit.ColliderTransform.gameObject];

                if ((m_AllowedTouchHandlers.Count > 0) && !m_AllowedTouchHandlers.Contains(currentTouchHandler))
                {
                    continue;
                }

                if (touchEvent.phase == TouchPhase.Began && !currentTouchHandler.m_claimedTouches.ContainsKey(touchEvent.fingerId))
                {
                    bool swallowsTouch = currentTouchHandler.TouchBegan(touchEvent);

                    if (swallowsTouch)
                    {
                        currentTouchHandler.m_claimedTouches.Add(touchEvent.fingerId, touchEvent);

                        if (!m_ActiveTouchHandlers.Contains(currentTouchHandler))
                        {
                            m_ActiveTouchHandlers.Add(currentTouchHandler);
                        }

                        if (currentTouchHandler.m_swallowsTouches)
                        {
                            break;
                        }
                    }
                }
            }
        }

        for (int index = m_ActiveTouchHandlers.Count - 1; index >= 0; index--)
        {
            TouchHandler currentTouchHandler = m_ActiveTouchHandlers[index];

            if (currentTouchHandler.m_claimedTouches.ContainsKey(touchEvent.fingerId))
            {
                if (touchEvent.phase == TouchPhase.Moved)
                {
                    m_PreviousTouchHits[touchEvent.fingerId] = GetTouchHits(touchEvent);

                    currentTouchHandler.TouchMoved(touchEvent);
                }
                else if (touchEvent.phase == TouchPhase.Ended)
                {
                    currentTouchHandler.TouchEnded(touchEvent);

                    if (currentTouchHandler != null)
                    {
                        currentTouchHandler.m_claimedTouches.Remove(touchEvent.fingerId);

                        if (currentTouchHandler.m_claimedTouches.Count == 0)
                        {
                            m_ActiveTouchHandlers.Remove(currentTouchHandler);
                        }
                    }
                }
                else if (touchEvent.phase == TouchPhase.Canceled)
                {
                    currentTouchHandler.TouchCanceled(touchEvent);

                    if (currentTouchHandler != null)
                    {
                        currentTouchHandler.m_claimedTouches.Remove(touchEvent.fingerId);

                        if (currentTouchHandler.m_claimedTouches.Count == 0)
                        {
                            m_ActiveTouchHandlers.Remove(currentTouchHandler);
                        }
                    }
                }
            }
        }
    }

    private bool IsAppleTV()
    {
    #if UNITY_APPLE_TV
        return true;
    #else
        return false;
    #endif
    }

    private void RaycastToTouchHits(TouchEvent touchEvent, RaycastHit[] raycastHits, List<sTouchHit> touchHits)
    {
        for (int i = 0; i < raycastHits.Length; ++i)
        {
            RaycastHit curRaycastHit = raycastHits[i];

            if (m_GameObjectTouchHandlerMap.ContainsKey(curRaycastHit.collider.gameObject))
            {
                TouchHandler touchHandler = m_GameObjectTouchHandlerMap[curRaycastHit.collider.gameObject];
                sTouchHit curHit = new sTouchHit(touchEvent.fingerId, touchHandler.priority, curRaycastHit);
                touchHits.Add(curHit);
            }
        }
    }

    private bool IsUsingUnityRemote()
    {
        return Application.isEditor && (Input.touchCount > 0);
    }

    private void SetIsHandlingTouches(bool isHandlingTouches)
    {
        if (!isHandlingTouches && m_IsHandlingTouches)
        {
            CancelAllTouches();
        }

        m_IsHandlingTouches = isHandlingTouches;
    }

    private TouchEvent TouchToTouchEvent(Touch touch, Func<TouchEvent, TouchEvent> modifier = null)
    {
        TouchPhase curPhase = touch.phase;

        // If we hit the beginning phase outside, cancel it out
        if (curPhase == TouchPhase.Began && !IsTouchWithinCameraBounds(touch.position))
        {
            curPhase = TouchPhase.Canceled;
        }

        TouchEvent curTouchEvent = new TouchEvent();
        curTouchEvent.deltaPosition = touch.deltaPosition;
        curTouchEvent.deltaTime = touch.deltaTime;
        curTouchEvent.fingerId = touch.fingerId;
        curTouchEvent.phase = curPhase;
        curTouchEvent.position = touch.position;
        curTouchEvent.tapCount = touch.tapCount;

        if (modifier != null)
        {
            curTouchEvent = modifier(curTouchEvent);
        }

        return curTouchEvent;
    }

    private bool IsTouchWithinCameraBounds(Vector3 inputPosition)
    {
        for (int i = 0; i < m_Cameras.Count; ++i)
        {
            if(m_Cameras[i] != null && m_Cameras[i].pixelRect.Contains(inputPosition))
            {
                return true;
            }
        }

        return false;
    }

    private bool IsEditorOrDesktop()
    {
        return ((Application.isEditor && !IsUsingUnityRemote()) || (Application.platform == RuntimePlatform.WindowsPlayer) || (Application.platform == RuntimePlatform.OSXPlayer));
    }
}
