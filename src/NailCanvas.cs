/*
 * A touchable drawing canvas that moves an optional brush visual under the touch, in world space.
 * Start turns on multi-touch handling. Each touch-begin that occurs while the brush is set and the
 * canvas is enabled raises a finger count, and the visual is hidden only when that count returns
 * to zero.
 */
using UnityEngine;

using TelraTia.Drawing;

public class NailCanvas : TouchableCanvas
{
    /// <summary>
    /// Set true on each accepted touch-begin and false on every touch-end, even while other fingers
    /// remain down.
    /// </summary>
    public bool BrushActive;

    /// <summary>
    /// Raised only by accepted touch-begins, but lowered on every touch-end, never going below
    /// zero.
    /// </summary>
    public int ActiveFingers;

    public Transform BrushVisual { get; set; }

    protected override void Start()
    {
        base.Start();

        m_TouchableComponent.getTouchHandler().m_HandleMultipleTouch = true;
    }

    public override bool OnTouchBegan(TouchEvent evt)
    {
        if (BrushVisual != null && IsEnabled)
        {
            BrushVisual.gameObject.SetActive(true);
            BrushActive = true;
            ActiveFingers++;
            UpdateBrushPosition(evt);
        }

        return base.OnTouchBegan(evt);
    }

    public override void OnTouchMoved(TouchEvent evt)
    {
        base.OnTouchMoved(evt);

        UpdateBrushPosition(evt);
    }

    public override void OnTouchEnded(TouchEvent evt)
    {
        base.OnTouchEnded(evt);

        BrushActive = false;
        if (ActiveFingers > 0)
        {
            ActiveFingers--;
        }

        if (BrushVisual != null && IsEnabled && ActiveFingers == 0)
        {
            BrushVisual.gameObject.SetActive(false);
        }
    }

    protected virtual void UpdateBrushPosition(TouchEvent evt)
    {
        if (BrushVisual != null && IsEnabled)
        {
            // The cast position has a screen z of zero, so the resulting depth is discarded and
            // the brush keeps its own z.
            Vector3 brushPosition = CameraManager.Instance.MainCamera.ScreenToWorldPoint((Vector3)evt.position);
            brushPosition.z = BrushVisual.position.z;

            BrushVisual.position = brushPosition;
        }
    }
}
