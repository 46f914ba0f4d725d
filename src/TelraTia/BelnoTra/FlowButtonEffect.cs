/*
 * Button effect that, on release, asks the FlowManager to trigger a named flow action with the
 * inspector-set string parameters, loading scenes additively. When configuration arrives, an entry
 * matching the effect's config ID can replace the action name.
 */
using System.Collections.Generic;
using TelraTia.BelnoTra.Configurations;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace TelraTia.BelnoTra {
    public class FlowButtonEffect : BUIButtonEffect {

        #region Private Properties

        private const string DEBUG_TAG = "BelnoTra";

        [SerializeField]
        private string m_Action;

        [SerializeField]
        private SerializeableKeyValuePair[] m_Parameters;

        #endregion

        #region Actions

        public string Action {
            get { return m_Action; }
            set { m_Action = value; }
        }

        #endregion

        protected override void OnButtonReleased(IBUIButton button) {
            base.OnButtonReleased(button);

            TriggerFlowAction(m_Action, m_Parameters);
        }

        protected override void OnConfigurationUpdated(BelnoTraConfiguration config) {
            base.OnConfigurationUpdated(config);
            // A missing entry or an empty FlowAction leaves the inspector-set action in place.
            if (config.ButtonEffectsSettings.ContainsKey(m_ConfigID)) {
                var settings = config.ButtonEffectsSettings[m_ConfigID];

                // Update the Action with the configuration setting.
                var action = settings.FlowAction;
                if (!string.IsNullOrEmpty(action)) {
                    this.Action = action;
                }
            }
        }
        
        private static Dictionary<string, object> ToDictionary(IList<SerializeableKeyValuePair> parameters) {
            Dictionary<string, object> dict = null;
            // Returns null rather than an empty dictionary when there are no parameters; a
            // repeated Key makes Dictionary.Add throw.
            if (parameters != null && parameters.Count > 0) {
                dict = new Dictionary<string, object>();

                for (int nIndex = 0; nIndex < parameters.Count; nIndex++) {
                    var param = parameters[nIndex];
                    dict.Add(param.Key, param.Value);
                }
            }
            return dict;
        }

        private static void TriggerFlowAction(string action, params SerializeableKeyValuePair[] parameters) {
            // Nothing is triggered when the action is empty or no FlowManager instance exists. The
            // dictionary is built before that instance check.
            if (!string.IsNullOrEmpty(action)) {
                var dict = ToDictionary(parameters);
                if (!FlowManager.IsInstanceNull) {
                    FlowManager.Instance.TriggerAction(action, dict, null, LoadSceneMode.Additive);
                }
            }
        }

        #region Structures

        [System.Serializable]
        private struct SerializeableKeyValuePair {
            public string Key;
            public string Value;
        }

        #endregion

    }
}
