namespace TelraTia.AgeGates.UI
{
    using UnityEngine;
    using UnityEngine.EventSystems;

    /// <summary>
    /// Gives the age gate an event system when the scene it opens over has none, and removes it
    /// again with the age gate.
    /// </summary>
    public class AgeGateEventSystemInitializer : MonoBehaviour
    {
        private EventSystem m_CreatedEventSystem;
        private BaseInputModule m_CreatedInputModule;

        public EventSystem EventSystem
        {
            get { return m_CreatedEventSystem != null ? m_CreatedEventSystem : EventSystem.current; }
        }

        private void Awake()
        {
            if (EventSystem.current == null)
            {
                m_CreatedEventSystem = gameObject.AddComponent<EventSystem>();
                m_CreatedInputModule = gameObject.AddComponent<StandaloneInputModule>();
            }
        }

        private void OnDestroy()
        {
            if (m_CreatedInputModule != null)
            {
                Destroy(m_CreatedInputModule);
            }

            if (m_CreatedEventSystem != null)
            {
                Destroy(m_CreatedEventSystem);
            }
        }
    }
}
