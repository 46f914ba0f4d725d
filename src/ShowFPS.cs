/*
 * Measures frame rate in half-second windows. When m_ShowFPS is on, OnGUI draws the window's
 * average and the average since start.
 */
using UnityEngine;

public class ShowFPS : MonoBehaviour
{
    #region PRIVATE_CONST
    private const float UPDATE_INTERVAL = 0.5f;
    #endregion

    #region SERIALIZABLE
    [SerializeField]
    private bool m_ShowFPS;
    #endregion
    
    #region PRIVATE
    private float m_AccumulatedTime;
    private float m_TimeLeft;
    private float m_TotalAccumulated;

    private int m_Frames;
    private int m_TotalFrames;

    private string m_OutputText;
    #endregion

    private void OnGUI()
    {
        if (m_ShowFPS && !string.IsNullOrEmpty(m_OutputText))
        {
            GUILayout.BeginHorizontal(GUI.skin.box);
            GUILayout.Label(m_OutputText);
            GUILayout.EndHorizontal();
        }
    }

    private void Start()
    {
        m_TimeLeft = UPDATE_INTERVAL;
    }

    private void Update()
    {
        // Frames with zero delta, as when timeScale is 0, are skipped so the divisions below never
        // divide by zero.
        if (Time.deltaTime <= 0f)
        {
            return;
        }

        m_TimeLeft -= Time.deltaTime;
        // Each frame adds timeScale/deltaTime. At deltaTime 0.02 and timeScale 1 that is 50, so 25
        // such frames fill the window and show 50.00 fps.
        m_AccumulatedTime += (Time.timeScale / Time.deltaTime);
        m_TotalAccumulated += (Time.timeScale / Time.deltaTime);

        ++m_TotalFrames;
        ++m_Frames;

        if (m_TimeLeft <= 0.0)
        {
            m_OutputText = string.Empty + (m_AccumulatedTime / m_Frames).ToString("f2");
            m_OutputText += " fps";

            m_OutputText += " " + (m_TotalAccumulated / m_TotalFrames).ToString("f2") + " avg fps";

            m_TimeLeft = UPDATE_INTERVAL;
            m_AccumulatedTime = 0;
            m_Frames = 0;
        }
    }
}
