/*
 * Keeps a global show/hide flag for debug buttons that is read lazily from SaveManager under the
 * key "ShowDebug" and written back whenever it is set.
 */
using UnityEngine;


public class DisplayDebugButtons : MonoBehaviour 
{
    [SerializeField]
    protected Vector2 m_ScreenSpacePosition = new Vector2(.75f, 0f);

    [SerializeField]
    protected Vector2 m_ScreenPercentageSize = new Vector2(.25f, .1f);

    [SerializeField]
    protected float m_FontSize = 0.02f;

    private const string SAVE_KEY = "ShowDebug";
    private static bool m_DisplayDebugButtonsOnDev = true;
    private static bool m_IsInitialized = false;
    public static bool DisplayDebugButton
    {
        get
        {
            // The saved value is loaded only on the first read, with true passed as the second
            // argument; later reads use the cached field.
            if(!m_IsInitialized)
            {
                m_DisplayDebugButtonsOnDev = SaveManager.Instance.Load<bool>(SAVE_KEY, true);
                m_IsInitialized = true;
            }
            return m_DisplayDebugButtonsOnDev;
        }
    }

    public static void SetButtonState(bool display)
    {
        m_DisplayDebugButtonsOnDev = display;
        SaveManager.Instance.Save(SAVE_KEY, m_DisplayDebugButtonsOnDev);
    }

    public static void Reset()
    {
        // Changes only the in-memory flag: nothing is saved and m_IsInitialized stays set, so a
        // later read does not reload the saved value.
        m_DisplayDebugButtonsOnDev = true;
    }
}
