/*
 * Keeps a fixed pool of five FingerComponent objects and binds them to touches as they begin and
 * end. A bound finger moves from the inactive queue into both the active map, keyed by touch id,
 * and the available list. Users claim fingers from the available list and hand them back with
 * SetFingerAvailable. When a touch ends or is cancelled, the finger's callback fires, the finger
 * is cleared and it goes to the back of the inactive queue. UpdateFingers is public so callers can
 * bind a touch before this component's own Update runs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FingerController : MonoBehaviour
{
    private const int MAX_FINGER_COUNT = 5;
    /// <summary>
    /// Fingers that are bound to a touch and not currently claimed by a user.
    /// </summary>
    private List<FingerComponent> m_AvailableFingers = new List<FingerComponent>();
    // To keep the inactive fingers in order
    private Queue<FingerComponent> m_InactiveFingers = new Queue<FingerComponent>();
    /// <summary>
    /// Every finger bound to a touch, whether claimed or not, keyed by touch id.
    /// </summary>
    private Dictionary<int, FingerComponent> m_ActiveFingers = new Dictionary<int, FingerComponent>();

    public bool FingerIsAvailable
    {
        get { return m_AvailableFingers.Count > 0; }
    }

    private void Start()
    {
        for (var i = 0; i < MAX_FINGER_COUNT; i++)
        {
            var obj = new GameObject("Finger" + i);
            var finger = obj.AddComponent<FingerComponent>();
            finger.transform.parent = transform;
            finger.transform.localPosition = Vector3.zero;

            finger.SetCamera(Camera.main);

            m_InactiveFingers.Enqueue(finger);
        }
    }

    private void OnDestroy()
    {
        m_AvailableFingers.Clear();
        m_InactiveFingers.Clear();
        m_ActiveFingers.Clear();

        m_AvailableFingers = null;
        m_InactiveFingers = null;
        m_ActiveFingers = null;
    }

    private void Update()
    {
        UpdateFingers();
    }

    public void UpdateFingers()
    {
        foreach (var touch in Input.touches)
        {
            // New touches are ignored while more than five are on screen, and also once the
            // inactive queue is empty.
            if (touch.phase == TouchPhase.Began && Input.touchCount <= MAX_FINGER_COUNT)
            {
                if (m_InactiveFingers.Count > 0)
                {
                    // This key check stops a second call in the same frame, such as the one from
                    // TransformableController, from binding the same touch twice.
                    if (!m_ActiveFingers.ContainsKey(touch.fingerId))
                    {
                        var finger = m_InactiveFingers.Dequeue();
                        finger.SetFingerId(touch.fingerId);

                        m_AvailableFingers.Add(finger);
                        m_ActiveFingers.Add(finger.FingerId, finger);
                    }
                }
            }
            else if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
            {
                if (m_ActiveFingers.ContainsKey(touch.fingerId))
                {
                    var finger = m_ActiveFingers[touch.fingerId];
                    // The callback fires before SetInactive clears it, so the user is told of the
                    // end once.
                    finger.OnFingerEnded();
                    finger.SetInactive();

                    m_ActiveFingers.Remove(touch.fingerId);
                    m_AvailableFingers.Remove(finger);
                    m_InactiveFingers.Enqueue(finger);
                }
            }
        }
    }

    public FingerComponent GetAvailableFinger()
    {
        FingerComponent finger = null;

        if (m_AvailableFingers.Count > 0)
        {
            // Takes the last entry, which is the most recently bound or returned finger.
            finger = m_AvailableFingers[m_AvailableFingers.Count - 1];
            m_AvailableFingers.Remove(finger);

            finger.transform.localEulerAngles = Vector3.zero;
            finger.transform.localScale = Vector3.one;
        }

        return finger;
    }

    public FingerComponent GetFinger(int fingerId)
    {
        FingerComponent finger = null;

        // Scans every entry, so if two matched, the last would win; returns null when the touch
        // has no unclaimed finger.
        for (var i = 0; i < m_AvailableFingers.Count; i++)
        {
            if (m_AvailableFingers[i].FingerId == fingerId)
            {
                finger = m_AvailableFingers[i];
            }
        }

        if (finger != null)
        {
            m_AvailableFingers.Remove(finger);
            finger.transform.localEulerAngles = Vector3.zero;
            finger.transform.localScale = Vector3.one;
        }

        return finger;
    }

    public void SetFingerAvailable(FingerComponent finger)
    {
        // Clearing the callback stops a returned finger from notifying its former user when its
        // touch ends.
        if (finger != null)
        {
            m_AvailableFingers.Add(finger);
            finger.SetOnFingerEnded(null);
        }
    }
}
