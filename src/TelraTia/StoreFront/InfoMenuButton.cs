using System;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using TelraTia.AgeGates;
using TelraTia.StoreFront.Configurations;
using UnityEngine;
using UnityEngine.SceneManagement;

using Landano.Advertisements;

namespace TelraTia.StoreFront
{
    /// <summary>
    /// Statefront info menu button.
    /// </summary>
    public class InfoMenuButton : UIButton
    {
        /// <summary>
        /// Debug tag.
        /// </summary>
        private const string DEBUG_TAG = "StoreFront";

        [Header("Info Menu Button")]
        [SerializeField] protected GameObject m_SaleTag;
        [SerializeField] private AgeGate.eChallengeType m_AgeGateChallengeType;
        [SerializeField] private string m_LowEndActionKey;
        [SerializeField] private bool m_ShowLeavingAgeGate = true;
        [SerializeField] private bool m_UseAgeGate = true;

        /********************
         * EVENT METHODS    *
         ********************/

        protected override void Awake()
        {
            base.Awake();
        }

        protected override void Start()
        {
            base.Start();

            UpdateSaleTagVisibility();
        }

        private void OnDisable()
        {
            // Disregard changes in state if its not possible.
            UnregisterDelegates();
        }

        private void OnEnable()
        {
            RegisterDelegates();
        }

        public override void OnButtonFire()
        {
            base.OnButtonFire();

            if (!AdvertisementHelper.IsAttemptingToShowAd)
            {
                if (m_UseAgeGate)
                {
                    ShowAgeGate(m_AgeGateChallengeType, m_ShowLeavingAgeGate, OnAgeGateClosed);
                }
                else
                {
                    TriggerAction();
                }
            }
        }

        /********************
         * STATIC METHODS   *
         ********************/

        /// <summary>
        /// Determines whether or not the device is considered a low-end device.
        /// </summary>
        /// <returns><c>true</c>, if low end device was ised, <c>false</c> otherwise.</returns>
        private static bool IsLowEndDevice()
        {
            bool returnValue = false;

            returnValue = HardwareManager.Instance.IsLowEndDevice();

            return returnValue;
        }

        /// <summary>
        /// Logic required per client for determining whether or not the button should display sale tags.
        /// </summary>
        /// <returns></returns>
        private static bool ShouldDisplaySaleTag()
        {
            bool returnValue = StoreFrontConfiguration.Instance.ShouldDisplaySaleTags;

            returnValue &= !Singleton<StoreFrontUnityIAPUtility>.Instance.AreAllProductsUnlocked();
            returnValue &= Singleton<StoreFrontUnityIAPUtility>.Instance.IsAnyProductOnSale();

            return returnValue;
        }

        private static void ShowAgeGate(AgeGate.eChallengeType challenge, bool showLeaving, Action<AgeGate.eResult> onClosed)
        {
            // Trigger age gate.
            AgeGateBuilder builder = new AgeGateBuilder()
            {
                ChallengeType = challenge,
                ShowLeavingAgeGate = showLeaving,
            };
            builder.Closed += onClosed;
            builder.ShowAgeGate();
        }

        private static void TriggerFlowAction(string action, Dictionary<string, object> parameters = null)
        {
            // NOTE: Only trigger action if FlowManger singleton is in existence.
            //       Since the logic associated with FlowManager can change depending on the request, it is assumed that a responsibility of extending
            //       this method is identifying when it is safe to trigger an action on FlowManager and handle cases where it is not safe.
            if (FlowManager.IsInstanceNull == false && string.IsNullOrEmpty(action) == false)
            {
                FlowManager.Instance.TriggerAction(action, parameters, null, LoadSceneMode.Additive);
            }
        }

        //======================================== Event Responses ========================================//

        private void OnAgeGateClosed(AgeGate.eResult result)
        {
            switch (result)
            {
                case AgeGate.eResult.SUCCESS:
                    TriggerAction();
                    break;
            }
        }

        private void OnPurchaseRestoreSucceeded(List<string> productIDs)
        {
            UpdateSaleTagVisibility();
        }

        private void OnPurchaseSucceeded(string productID)
        {
            UpdateSaleTagVisibility();
        }

        /********************
         * METHODS          *
         ********************/

        /// <summary>
        /// Registers callback methods for when standard flow events occur.
        /// </summary>
        private void RegisterDelegates()
        {
            Singleton<StoreFrontUnityIAPUtility>.Instance.PurchaseRestoreSucceeded += OnPurchaseRestoreSucceeded;
            Singleton<StoreFrontUnityIAPUtility>.Instance.PurchaseSucceeded += OnPurchaseSucceeded;
        }

        private void TriggerAction()
        {
            string actionToTrigger = m_ActionKey;

            // Determine appropriate action to trigger.
            if (IsLowEndDevice() && string.IsNullOrEmpty(m_LowEndActionKey) == false)
            {
                actionToTrigger = m_LowEndActionKey;
            }

            TriggerFlowAction(actionToTrigger);
        }

        /// <summary>
        /// Undoes the registration of callback methods for when standard flow events occur.
        /// </summary>
        private void UnregisterDelegates()
        {
            if (Singleton<StoreFrontUnityIAPUtility>.IsInstanceNull == false)
            {
                Singleton<StoreFrontUnityIAPUtility>.Instance.PurchaseRestoreSucceeded -= OnPurchaseRestoreSucceeded;
                Singleton<StoreFrontUnityIAPUtility>.Instance.PurchaseSucceeded -= OnPurchaseSucceeded;
            }
        }

        /// <summary>
        /// Updates the visibility of the sale tag game object.
        /// </summary>
        protected virtual void UpdateSaleTagVisibility()
        {
            if (m_SaleTag != null)
            {
                m_SaleTag.SetActive(ShouldDisplaySaleTag());
            }
        }
    }
}
