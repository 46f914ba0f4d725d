/*
 * Moves a transform so it keeps its place relative to the edges of an orthographic camera as the
 * visible area changes. Setup captures the camera (the GUI camera by default), its visible height
 * and width in world units, and the object's starting local position; Awake then positions the
 * object once. Each Update, Refresh measures the visible area, optionally scaled to the safe area.
 * If that area differs from the stored size and ShouldReposition allows it, Refresh stores the new
 * size, moves the object using GetNewPosition and raises PositionUpdated. Subclasses can override
 * Setup, Refresh, GetNewPosition and ShouldReposition.
 */
using System;
using UnityEngine;

using Landano.Hardware;

public class RepositionToResizeCam : MonoBehaviour
{
    public enum eAxis
    {
        X_AND_Y,
        X_ONLY,
        Y_ONLY
    }



    #region Fields

    /// <summary>
    /// The visible area at which the start position is correct; both positioning modes measure the
    /// change against it.
    /// </summary>
    public Vector2 m_DefaultSize = new Vector2(1024f, 768f);

    public Camera m_Camera;
    public eAxis m_RepositionAxis;

    /// <summary>
    /// Added to the start coordinate on each axis before scaling in relative mode; absolute mode
    /// ignores it.
    /// </summary>
    public float m_TweakOffset;

    public bool m_UseAbsolutePosition;
    public bool m_RespectSafeArea;


    protected float m_ScreenHeight;
    protected float m_ScreenWidth;
    protected Vector3 m_StartPosition;

    [Obsolete("m_SafeAreaRatioX will be removed in a future release of CameraManager.")]
    protected float m_SafeAreaRatioX = 1f;

    [Obsolete("m_SafeAreaRatioY will be removed in a future release of CameraManager.")]
    protected float m_SafeAreaRatioY = 1f;

    protected event Action m_PositionUpdated;

    #endregion

    #region Accessors / Mutators

    public event Action PositionUpdated
    {
        add
        {
            m_PositionUpdated += value;
        }

        remove
        {
            m_PositionUpdated -= value;
        }
    }


    #endregion

    #region Functions

    private void Awake()
    {
        Setup();
        Reposition();
    }


    private void Update()
    {
        Refresh();
    }


    public virtual void Refresh(bool forceReposition = false)
    {
        if (m_Camera == null)
        {
            Setup();
        }

        // orthographicSize is half the visible height, so a size of 5 with aspect 1.5 gives 10
        // units high by 15 wide.
        float orthoHeight = m_Camera.orthographicSize * 2;
        float orthoWidth = orthoHeight * m_Camera.aspect;
        
        if (m_RespectSafeArea)
        {
            var safeArea = ScreenSafeArea.NormalizedSymmetricSize;
            m_SafeAreaRatioX = safeArea.x;
            m_SafeAreaRatioY = safeArea.y;

            // Scales the measured area by the safe area's normalized size; for example, 0.9 on y
            // keeps 9 of 10 units of height.
            orthoHeight *= safeArea.y;
            orthoWidth *= safeArea.x;

        }


        // Exact float comparison, so any change triggers a move; if ShouldReposition refuses, the
        // stored size stays old and the check repeats next frame.
        if (forceReposition || orthoHeight != m_ScreenHeight || orthoWidth != m_ScreenWidth)
        {
            if (ShouldReposition())
            {
                m_ScreenHeight = orthoHeight;
                m_ScreenWidth = orthoWidth;
                Reposition();
            }
        }
    }


    protected virtual void Setup()
    {
        if (m_Camera == null)
        {
            m_Camera = CameraManager.Instance.GUICamera;
        }
        // Stored without safe-area scaling, so with m_RespectSafeArea set the first Refresh sees a
        // different size and repositions.
        m_ScreenHeight = m_Camera.orthographicSize * 2;
        m_ScreenWidth = m_ScreenHeight * m_Camera.aspect;
        // Captured once; every later position is computed from it, so a move made by other code is
        // overwritten at the next reposition.
        m_StartPosition = transform.localPosition;
    }


    protected void Reposition()
    {
        Reposition(m_ScreenWidth, m_ScreenHeight);
    }


    protected void Reposition(float screenWidth, float screenHeight)
    {
        transform.localPosition = GetNewPosition(screenWidth, screenHeight);

        if (m_PositionUpdated != null)
        {
            m_PositionUpdated();
        }
    }


    protected virtual Vector3 GetNewPosition(float screenWidth, float screenHeight)
    {
        var newPosition = Vector3.zero;
        if (m_UseAbsolutePosition)
        {
            if (m_RepositionAxis != eAxis.Y_ONLY)
            {
                // Shifts by half the extra size toward the side the object starts on: a width of
                // 1100 against 1024 moves x by 38, negated when the start x is negative.
                newPosition.x = (screenWidth - m_DefaultSize.x) / 2f;
                if (m_StartPosition.x < 0)
                {
                    newPosition.x *= -1;
                }
            }
            if (m_RepositionAxis != eAxis.X_ONLY)
            {
                newPosition.y = (screenHeight - m_DefaultSize.y) / 2f;
                if (m_StartPosition.y < 0)
                {
                    newPosition.y *= -1;
                }
            }
        }
        else
        {
            // Scales the offset from the centre: start x 400, tweak 0 and width 1280 against 1024
            // give a factor of 1.25, adding 400 * 0.25 = 100 for a final x of 500.
            float xResizeFactor = screenWidth / m_DefaultSize.x;
            float yResizeFactor = screenHeight / m_DefaultSize.y;
            if (m_RepositionAxis != eAxis.Y_ONLY)
            {
                newPosition.x = (m_StartPosition.x + m_TweakOffset) * (xResizeFactor - 1);
            }
            if (m_RepositionAxis != eAxis.X_ONLY)
            {
                newPosition.y = (m_StartPosition.y + m_TweakOffset) * (yResizeFactor - 1);
            }
        }
        // Axes excluded by m_RepositionAxis keep their start coordinate, and z is never changed.
        return m_StartPosition + newPosition;
    }


    /// <summary>
    /// Lets subclasses hold off a move; the base always allows it.
    /// </summary>
    protected virtual bool ShouldReposition()
    {
        return true;
    }


    #region Unity Editor

    #region Context Menu

    /// <summary>
    /// Editor menu entry that repositions even when the size has not changed.
    /// </summary>
    [ContextMenu("Force Refresh")]
    private void ForceRefresh()
    {
        Refresh(true);

    }

    #endregion

    #endregion

    #endregion
}
