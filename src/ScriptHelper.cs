/*
 * A component that ScriptManager can call by name: it registers itself under SCRIPT_NAME and
 * offers a timed pause that resumes the script. Instance creates a GameObject carrying the
 * component when none exists, and Awake stores that object as the instance. WaitFor starts a
 * stoppable coroutine that asks ScriptManager for the next event once the delay has passed.
 * OnDestroy unregisters the component and stops any pending wait.
 */
using UnityEngine;
using System.Collections;
using TelraTia.Extensions;

public class ScriptHelper : MonoBehaviour
{
    public const string SCRIPT_NAME = "ScriptHelper";

    private StoppableCoroutine m_WaitForCoroutine;
    private static ScriptHelper m_Instance;

    public static bool IsInstanceNull
    {
        get { return (null == m_Instance); }
    }

    public static ScriptHelper Instance
    {
        get
        {
            if (null == m_Instance)
            {
                // Building the GameObject with this component type runs Awake at once, and Awake
                // assigns m_Instance before the return below.
                new GameObject(SCRIPT_NAME, typeof(ScriptHelper));
            }

            return m_Instance;
        }
    }

    void Awake()
    {
        // A second copy leaves the existing instance and its registration in place.
        if (m_Instance != null)
        {
            return;
        }

        m_Instance = this;
        ScriptManager.Instance.RegisterListener(SCRIPT_NAME, this);
    }

    void OnDestroy()
    {
        // Only the registered instance unregisters, so destroying an extra copy keeps the key
        // bound to the live one. The IsInstanceNull check avoids creating a ScriptManager during
        // teardown.
        if (m_Instance == this && !ScriptManager.IsInstanceNull)
        {
            ScriptManager.Instance.UnregisterListener(SCRIPT_NAME);
        }

        if (m_WaitForCoroutine != null)
        {
            m_WaitForCoroutine.Stop();
            m_WaitForCoroutine = null;
        }
    }

    public void WaitFor(float delay)
    {
        // Stopping the earlier wait means only the latest WaitFor call advances the script.
        if (m_WaitForCoroutine != null)
        {
            m_WaitForCoroutine.Stop();
        }

        m_WaitForCoroutine = this.StartStoppableCoroutine(WaitForEnumerator(delay), true);
    }

    public void Block()
    {

    }

    IEnumerator WaitForEnumerator(float delay)
    {
        yield return new WaitForSeconds(delay);
        ScriptManager.Instance.LoadNextEvent();
    }
}
