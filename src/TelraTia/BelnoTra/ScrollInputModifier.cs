/*
 * Holds serialized scroll-repeat settings (100 actions per second and a 0.5-second delay by
 * default), plus fields for initial values, the event system, the input module and the last
 * selection.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace TelraTia.BelnoTra
{
    [RequireComponent(typeof(BUIEventSystem))]
    [RequireComponent(typeof(StandaloneInputModule))]
    public class ScrollInputModifier : MonoBehaviour
    {
        [SerializeField] private float m_ScrollActionsPerSecond = 100;
        [SerializeField] private float m_ScrollRepeatDelay = 0.5f;
        private float m_InitialActionsPerSecond;
        private float m_InitialRepeatDelay;
        private BUIEventSystem m_EventSystem;
        private StandaloneInputModule m_InputModule;
        private GameObject m_LastSelected;
    }
}
