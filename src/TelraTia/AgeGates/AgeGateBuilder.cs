/*
 * Collects age gate options, packs them into a keyed parameter dictionary and asks the flow
 * manager to run a flow action, loading its scene additively. ShowAgeGate builds the dictionary
 * through CreateFlowParameters and passes it to TriggerFlowAction. The gate reports back through
 * the CLOSED_ACTION delegate, which first runs OnClosed to raise Cancelled, Failed or Succeeded
 * for the result, then calls the Closed handlers. Settings only take effect if set before
 * ShowAgeGate, since each call reads them at that moment.
 */
namespace TelraTia.AgeGates
{
    using System;
    using System.Collections.Generic;
    using TelraTia.BelnoTra.Styles;
    using UnityEngine;
    using UnityEngine.SceneManagement;

    public class AgeGateBuilder
    {
        public AgeGateBuilder()
        {
        }

        [SerializeField]
        private AgeGate.eChallengeType m_ChallengeType = AgeGate.eChallengeType.DEFAULT;

        [SerializeField]
        private BUIStyleResource m_Style;

        [SerializeField]
        private bool m_SaveBirthYear = false;

        [SerializeField]
        private bool m_ShowCloseButton = true;

        [SerializeField]
        private bool m_ShowChallengeMessage = true;

        [SerializeField]
        private bool m_ShowTitle = true;

        [SerializeField]
        private bool m_ShowResultMessage = true;

        [SerializeField]
        private bool m_ShowLeavingAgeGate = true;

        [SerializeField]
        private bool m_FullScreenCloseButtonEnabled = true;

        [SerializeField]
        private int m_MaxAttempts = 2;

        /// <summary>
        /// Name of the flow action that ShowAgeGate triggers; when null or empty, ShowAgeGate does
        /// nothing, so none of the close events is ever raised.
        /// </summary>
        [SerializeField]
        private string m_FlowAction = "GO_TO_AGE_GATE";

        /// <summary>
        /// Extra entries copied into the parameters after the built-in ones, so a key here such as
        /// "MAX_ATTEMPTS" replaces the built-in value for that call.
        /// </summary>
        private Dictionary<string, object> m_FlowParameters = new Dictionary<string, object>();

        // ----------------------------------------------
        // Events
        // ----------------------------------------------
        private event Action<AgeGate.eResult> m_Closed;
        /// <summary>
        /// Cancelled, Succeeded and Failed are raised from OnClosed according to the result, while
        /// Closed receives the result itself.
        /// </summary>
        private event Action m_Cancelled;
        private event Action m_Succeeded;
        private event Action m_Failed;

        // ----------------------------------------------
        // Properties
        // ----------------------------------------------
        public Dictionary<string, object> FlowParameters
        {
            get { return m_FlowParameters; }
        }

        public AgeGate.eChallengeType ChallengeType
        {
            get { return m_ChallengeType; }
            set { m_ChallengeType = value; }
        }

        public BUIStyleResource Style
        {
            get { return m_Style; }
            set { m_Style = value; }
        }

        public bool SaveBirthYear
        {
            get { return m_SaveBirthYear; }
            set { m_SaveBirthYear = value; }
        }

        public bool ShowChallengeMessage
        {
            get { return m_ShowChallengeMessage; }
            set { m_ShowChallengeMessage = value; }
        }

        public bool ShowTitle
        {
            get { return m_ShowTitle; }
            set { m_ShowTitle = value; }
        }

        public bool ShowCloseButton
        {
            get { return m_ShowCloseButton; }
            set { m_ShowCloseButton = value; }
        }

        public bool ShowResultMessage
        {
            get { return m_ShowResultMessage; }
            set { m_ShowResultMessage = value; }
        }

        public bool ShowLeavingAgeGate
        {
            get { return m_ShowLeavingAgeGate; }
            set { m_ShowLeavingAgeGate = value; }

        }

        public bool FullScreenCloseButtonEnabled
        {
            get { return m_FullScreenCloseButtonEnabled; }
            set { m_FullScreenCloseButtonEnabled = value; }

        }

        public int MaxAttempts
        {
            get { return m_MaxAttempts; }
            set { m_MaxAttempts = value; }
        }

        public string FlowAction
        {
            get { return m_FlowAction; }
            set { m_FlowAction = value; }
        }

        // ----------------------------------------------
        // Public methods
        // ----------------------------------------------
        public event Action<AgeGate.eResult> Closed
        {
            add { m_Closed += value; }
            remove { m_Closed -= value; }
        }

        public event Action Cancelled
        {
            add { m_Cancelled += value; }
            remove { m_Cancelled -= value; }
        }

        public event Action Failed
        {
            add { m_Failed += value; }
            remove { m_Failed -= value; }
        }

        public event Action Succeeded
        {
            add { m_Succeeded += value; }
            remove { m_Succeeded -= value; }
        }

        /// <summary>
        /// Each call builds a fresh dictionary from the current settings, so changes made between
        /// calls apply to the next gate shown.
        /// </summary>
        public void ShowAgeGate()
        {
            var parameters = CreateFlowParameters();
            TriggerFlowAction( m_FlowAction, parameters );
        }

        // ----------------------------------------------
        // Private methods
        // ----------------------------------------------
        private static void SafeInvoke( Action action )
        {
            // Lets OnClosed raise an event that has no subscribers without a null check at each
            // call site.
            if (action != null)
            {
                action();
            }
        }

        private static void TriggerFlowAction( string action, Dictionary<string, object> parameters = null )
        {
            if (string.IsNullOrEmpty( action ) == false)
            {
                // The action's scene is loaded additively, so the current scene stays loaded
                // underneath the gate.
                FlowManager.Instance.TriggerAction( action, parameters, null, LoadSceneMode.Additive );
            }
        }

        private Dictionary<string, object> CreateFlowParameters()
        {
            // Delegates are immutable, so this combination snapshots the current Closed handlers:
            // handlers added after ShowAgeGate are not called for that gate, and OnClosed always
            // runs before them.
            Action<AgeGate.eResult> closed = OnClosed;
            closed += m_Closed;

            var parameters = new Dictionary<string, object>
            {
                { "STYLE", m_Style },
                { "CLOSED_ACTION", closed },
                { "MAX_ATTEMPTS", m_MaxAttempts },
                { "SAVE_BIRTHYEAR", m_SaveBirthYear },
                { "SHOW_CHALLENGE_MESSAGE", m_ShowChallengeMessage },
                { "SHOW_TITLE", m_ShowTitle },
                { "SHOW_CLOSE_MESSAGE", m_ShowCloseButton },
                { "SHOW_RESULT_MESSAGE", m_ShowResultMessage },
                { "SHOW_LEAVING_NOTE", m_ShowLeavingAgeGate },
                { "FULL_SCREEN_CLOSE_BUTTON", m_FullScreenCloseButtonEnabled },
            };

            // The challenge type is sent only when it is not DEFAULT; with DEFAULT the key is left
            // out and the receiving side chooses the type.
            if (m_ChallengeType != AgeGate.eChallengeType.DEFAULT)
            {
                parameters["CHALLENGE_TYPE"] = m_ChallengeType;
            }

            // Add any other flow parameters to the action's parameters.
            foreach (var kvp in m_FlowParameters)
            {
                parameters[kvp.Key] = kvp.Value;
            }

            return parameters;
        }

        /// <summary>
        /// Maps the reported result onto one of the three events; for example FAILED raises only
        /// Failed.
        /// </summary>
        private void OnClosed( AgeGate.eResult result )
        {
            switch (result)
            {
                case AgeGate.eResult.CANCELLED: SafeInvoke( m_Cancelled ); break;
                case AgeGate.eResult.FAILED: SafeInvoke( m_Failed ); break;
                case AgeGate.eResult.SUCCESS: SafeInvoke( m_Succeeded ); break;
            }
        }
    }
}
