/*
 * Extends Unity's ToggleGroup with an ActiveToggleChanged event. Toggles added through AddToggle
 * are registered with the group, and their onValueChanged is wired to a handler. That handler
 * recomputes the active toggle and raises the event only when it differs from the last one
 * reported.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace TelraTia.BelnoTra {
    public class BUIToggleGroup : ToggleGroup {

        #region Properties

        private event System.Action<Toggle> m_ActiveToggleChanged;
        public event System.Action<Toggle> ActiveToggleChanged {
            add { m_ActiveToggleChanged += value; }
            remove { m_ActiveToggleChanged -= value; }
        }

        private Toggle m_SelectedToggle;
        private IList<Toggle> m_Toggles = new List<Toggle>();

        #endregion

        #region Methods

        public void AddToggle(Toggle toggle) {
            // Null and already-added toggles are ignored, so a listener is never attached twice.
            if (toggle != null && !m_Toggles.Contains(toggle)) {
                RegisterToggle(toggle);
                toggle.onValueChanged.AddListener(OnToggleValueChanged);
                m_Toggles.Add(toggle);
            }
        }

        public void RemoveToggle(Toggle toggle) {
            if (toggle != null && m_Toggles.Contains(toggle)) {
                UnregisterToggle(toggle);
                toggle.onValueChanged.RemoveListener(OnToggleValueChanged);
                m_Toggles.Remove(toggle);
            }
        }

        private Toggle GetActiveToggle() {
            Toggle activeToggle = null;
            var activeToggles = ActiveToggles();
            if (activeToggles != null) {
                // Takes the first toggle that is on, or null when none is. With allowSwitchOff
                // every toggle can be off, and the event then reports null.
                activeToggle = activeToggles.FirstOrDefault();
            }
            return activeToggle;
        }

        private void OnActiveToggleChanged(Toggle activeToggle) {
            if (m_ActiveToggleChanged != null) {
                m_ActiveToggleChanged(activeToggle);
            }
        }

        private void OnToggleValueChanged(bool isSelected) {
            var activeToggle = GetActiveToggle();
            // Several onValueChanged callbacks can arrive when the selection moves, and comparing
            // with the cached toggle makes the event fire once per change. The cache starts null,
            // so an initial state with nothing on raises nothing.
            if (m_SelectedToggle != activeToggle) {
                m_SelectedToggle = activeToggle;
                OnActiveToggleChanged(activeToggle);
            }
        }

        #endregion

    }
}
