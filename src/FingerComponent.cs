/*
 * Represents one tracked touch as a world-space point that moves itself to its touch every frame.
 * While it holds a non-negative touch id, it records its previous position and then follows that
 * touch at its current camera depth, giving a per-frame delta for the movement tests. An id of -1
 * marks it inactive, and an optional callback lets whoever is using it react when its touch ends.
 */
using UnityEngine;

public class FingerComponent : MonoBehaviour
{
    public delegate void OnFingerEndedDelegate();

    private const float MOVE_THRESHOLD = 0.001f;

    private Camera m_Camera;
    private Vector3 m_LastPosition = Vector3.zero;
    private OnFingerEndedDelegate m_OnFingerEndedDelegate;
    /// <summary>
    /// -1 means no touch is assigned; SetFingerId ignores negative ids, so within this class only
    /// SetInactive sets it back to -1.
    /// </summary>
    public int m_FingerId = -1;

    public int FingerId
    {
        get { return m_FingerId; }
    }

    public bool IsActive
    {
        get { return m_FingerId != -1; }
    }

    public Vector3 Position
    {
        get { return transform.position; }
    }

    public Vector3 DeltaPosition
    {
        get { return transform.position - m_LastPosition; }
    }

    public Vector3 LastPosition
    {
        get { return m_LastPosition; }
    }

    private void Start()
    {
        m_LastPosition = transform.position;
    }

    private void OnDestroy()
    {
        m_Camera = null;
        m_OnFingerEndedDelegate = null;
    }

    private void Update()
    {
        // Stored before moving, so DeltaPosition afterward is this frame's movement.
        m_LastPosition = transform.position;

        if (m_Camera == null)
        {
            m_Camera = Camera.main;
        }

        SetPosition();
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawSphere(transform.position, 0.02f);
    }

    public void SetCamera(Camera camera)
    {
        m_Camera = camera;
    }

    public void SetFingerId(int fingerId)
    {
        if (fingerId >= 0)
        {
            m_FingerId = fingerId;
        }
    }

    public bool IsMoving(bool useThreshold)
    {
        if (useThreshold)
        {
            return DeltaPosition.magnitude > MOVE_THRESHOLD;
        }
        else
        {
            return DeltaPosition != Vector3.zero;
        }
    }

    private void SetPosition()
    {
        if (m_FingerId != -1)
        {
            foreach (var touch in Input.touches)
            {
                if (touch.fingerId == m_FingerId)
                {
                    // Projecting the current position first keeps the finger at its existing
                    // camera depth while x and y follow the touch.
                    Vector3 targetDepth = m_Camera.WorldToScreenPoint(transform.position);
                    transform.position = m_Camera.ScreenToWorldPoint(
                                             new Vector3(touch.position.x, touch.position.y, targetDepth.z));
                }
            }
        }
    }

    public void InitPosition()
    {
        SetPosition();
        // Resetting the last position after snapping makes the delta zero, so a newly claimed
        // finger does not report a jump from its old position.
        m_LastPosition = transform.position;
    }

    public void SetInactive()
    {
        m_FingerId = -1;
        m_OnFingerEndedDelegate = null;
    }

    public void SetOnFingerEnded(OnFingerEndedDelegate onFingerEndedDelegate)
    {
        m_OnFingerEndedDelegate = onFingerEndedDelegate;
    }

    public void OnFingerEnded()
    {
        if (m_OnFingerEndedDelegate != null)
        {
            m_OnFingerEndedDelegate();
        }
    }

    public bool IsMovingInSameDirection(FingerComponent finger)
    {
        // A zero delta normalizes to zero and gives a dot of 0, so a still finger counts as moving
        // in the same direction; otherwise the test passes for angles up to 90 degrees.
        float dotValue = Vector3.Dot(DeltaPosition.normalized, finger.DeltaPosition.normalized);
        return dotValue >= 0;
    }
}
