using System;
using TelraTia.AgeGates;
using TelraTia.BelnoTra;
using TelraTia.BelnoTra.Configurations;
using TelraTia.BelnoTra.ButtonEffects.JSON;
using TelraTia.Settings.Configurations;
using UnityEngine;

namespace TelraTia.Settings.ButtonEffects
{
    /// <summary>
    /// A button effect that provides standard Age Gate logic.
    /// Utilized by more then one settings feature.
    /// </summary>
    public class AgeGateButtonEffect : BUIButtonEffect, ISettingsConfigurable
    {
        #region Private Serialized Fields
        [SerializeField]
        protected SettingsConfiguration m_Configuration;

        [SerializeField] 
        private AgeGate.eChallengeType m_ChallengeType;
        #endregion

        #region Private Serialized Fields
        [Header("Age Gate Button Efffect")]
        [SerializeField]
        protected string m_AgeGateFlowAction = "GO_TO_AGE_GATE";    // The flow action to be triggered upon verifying the age of the applications user. [Optional]
        [SerializeField]
        private bool m_ShowLeavingAgeGate = true;                   // Indicates whether or not the standard "Leave App" dialog should be displayed when the age gate button is pressed.
        [SerializeField]
        private bool m_UseAgeGate = true;                           // If so, should the age of the user be confirmed.
        #endregion

        #region Public Properties
        /// <summary>
        /// Function to invoke when used by
        /// configuration.
        /// </summary>
        public SettingsConfiguration Configuration 
        {
            set { SetConfiguration(value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the
        /// age gate be used.
        /// </summary>
        public bool UseAgeGate
        {
            get { return m_UseAgeGate; }
            set { m_UseAgeGate = value; }
        }

        /// <summary>
        /// The name of the flow action triggered
        /// when the age gate is passed.
        /// </summary>
        public string AgeGateFlowAction
        {
            get { return m_AgeGateFlowAction; }
            set { m_AgeGateFlowAction = value; }
        }

        public AgeGate.eChallengeType ChallengeType 
        {
            get { return m_ChallengeType; }
        }
        #endregion

        #region Protected Methods
        protected override void OnButtonReleased(IBUIButton button)
        {
            base.OnButtonReleased(button);

            if(ArePreconditionsSatisfied())
            {
                if(m_UseAgeGate)
                {
                    ShowAgeGate(OnAgeGateCancellation, OnAgeGateFailure, OnAgeGateSuccess);
                }
                else
                {
                    OnAgeGateSuccess();
                }
            }
        }

        protected override void OnConfigurationUpdated(BelnoTraConfiguration config)
        {
            base.OnConfigurationUpdated(config);

            if(config.ButtonEffectsSettings.ContainsKey(m_ConfigID))
            {
                ButtonEffectsSettings settings = config.ButtonEffectsSettings[m_ConfigID];

                var flowAction = settings.FlowAction;

                if(!string.IsNullOrEmpty(flowAction))
                {
                    m_AgeGateFlowAction = flowAction;
                }

                // Apply the requirement for
                // Age gating
                settings.UseAgeGate(ref m_UseAgeGate);
            }
        }

        protected virtual bool ArePreconditionsSatisfied()
        {
            return true;
        }

        protected virtual void OnAgeGateCancellation()
        {
        }

        protected virtual void OnAgeGateFailure()
        {
        }

        protected virtual void OnAgeGateSuccess()
        {
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Sets the configuration.
        /// </summary>
        /// <param name="configuration">Configuration.</param>
        private void SetConfiguration(SettingsConfiguration configuration)
        {
            if(configuration != null)
            {
                m_Configuration = configuration;
                m_AgeGateFlowAction = m_Configuration.AgeGateFlowAction;
            }
        }

        /// <summary>
        /// Shows the age gate.
        /// </summary>
        /// <param name="onCancel">On cancelled callback.</param>
        /// <param name="onFail">Invoked when age gate fails.</param>
        /// <param name="onSuccess">On passed callback.</param>
        private void ShowAgeGate(Action onCancel,  Action onFail, Action onSuccess)
        {
            AgeGateBuilder builder = new AgeGateBuilder();

            builder.ChallengeType = m_ChallengeType;
            builder.ShowLeavingAgeGate = m_ShowLeavingAgeGate;

            builder.Cancelled += onCancel;
            builder.Failed += onFail;
            builder.Succeeded += onSuccess;

            builder.ShowAgeGate();
        }
        #endregion
    }
}
