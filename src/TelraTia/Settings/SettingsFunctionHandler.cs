/*
 * Combines the delegates given to the constructor into one Actions event that subclasses fire
 * through InvokeActions, and gives subclasses a static helper for starting a flow action.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

using System.Collections.Generic;

namespace TelraTia.Settings {
    public class SettingsFunctionHandler {
        #region Public Events
        public event Action Actions;
        #endregion

        #region Constructors
        public SettingsFunctionHandler(params Action[] actions) {
            SetActions(actions);
        }
        #endregion

        #region Destructors
        ~SettingsFunctionHandler() {
            Actions = null;
        }
        #endregion

        /// <summary>
        /// Does nothing when no FlowManager instance exists or the action is null or empty;
        /// otherwise it passes LoadSceneMode.Additive with the action.
        /// </summary>
        protected static void TriggerFlowAction(string action, Dictionary<string, object> parameters = null) {
            if (!FlowManager.IsInstanceNull && !string.IsNullOrEmpty(action)) {
                FlowManager.Instance.TriggerAction(action, parameters, null, LoadSceneMode.Additive);
            }
        }

        protected void InvokeActions() {
            if (Actions != null) {
                Actions();
            }
        }

        /// <summary>
        /// A null array adds nothing; delegates are combined in array order, and InvokeActions
        /// calls them in that order.
        /// </summary>
        private void SetActions(params Action[] actions) {
            if (actions != null) {
                for (var i = 0; i < actions.Length; ++i) {
                    Actions += actions[i];
                }
            }
        }
    }
}
