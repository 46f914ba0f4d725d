/*
 * Birth-year age gate view for advertisements. Depending on the UseMessageBox config it shows
 * either a message box or the gate object, and it hides both for paying users or when no ad
 * warning is needed. Success, failure and skipping all save PASSED_ADVERTISEMENT_AGEGATE and then
 * trigger NextViewKey, except that a failure quits when the config asks for it. Pressing the CLOSE
 * button saves false and quits only if configured, without moving on.
 */
namespace Landano.Advertisements.Views
{
    using TelraTia.AgeGates.Legacy.Views;
    using UnityEngine;
    using UnityEngine.Serialization;
    using Utilities;

    public class AdvertisementAgeGate : BirthYearAgeGateView
    {
        const string USE_MESSAGE_BOX_KEY = "UseMessageBox";
        const string PASSED_ADVERTISEMENT_AGEGATE_KEY = "PASSED_ADVERTISEMENT_AGEGATE";
        const string EXIT_ON_FAIL_KEY = "ExitOnAdvertisementAgeGateFail";
        const string DEFAULT_NEXT_VIEW_KEY = "GO_TO_MAIN_MENU";

        bool m_SkipAdCheck = false;
        [FormerlySerializedAs("m_AgeGate")]
        [SerializeField] GameObject m_AgeGateObject = null;
        [SerializeField] GameObject m_MessageBox = null;
        bool m_UseMessageBox = true;

        /// <summary>
        /// Subclasses override this to send every outcome to a different flow action.
        /// </summary>
        protected virtual string NextViewKey { get { return DEFAULT_NEXT_VIEW_KEY; } }

        protected override void Awake()
        {
            base.Awake();
            // Read once in Awake, so later changes to the warning setting are not seen.
            m_SkipAdCheck = !AdvertisementHelper.ShouldShowAdvertisementWarning();
            m_UseMessageBox = ConfigurationManager.Instance.GetBoolValue(USE_MESSAGE_BOX_KEY, true);
            if (m_UseMessageBox)
            {
                // Both objects must be assigned in the inspector, because they are dereferenced
                // without a check.
                m_MessageBox.SetActive(true);
                m_AgeGateObject.SetActive(false);
            }
            else
            {
                m_MessageBox.SetActive(false);
                m_AgeGateObject.SetActive(true);
            }

            if (AdStoreInfo.IsPaidUser() || m_SkipAdCheck)
            {
                m_MessageBox.SetActive(false);
                m_AgeGateObject.SetActive(false);
            }
        }

        void LateUpdate()
        {
            // This runs every frame while the condition holds, so the save and the flow action
            // repeat until the view is gone.
            if (AdStoreInfo.IsPaidUser() || m_SkipAdCheck)
            {
                SaveManager.Instance.Save(PASSED_ADVERTISEMENT_AGEGATE_KEY, true);
                FlowManager.Instance.TriggerAction(NextViewKey);
            }
        }

        public override void OnNotify(ISubject subject, object args)
		{
			base.OnNotify(subject, args);
			// Only a button whose action key is "CLOSE" counts. For this path the exit flag
			// defaults to false, while OnFailed defaults it to true.
			if (subject is UIButton && (subject as UIButton).m_ActionKey == "CLOSE")
			{
                SaveManager.Instance.Save(PASSED_ADVERTISEMENT_AGEGATE_KEY, false);
                if (ConfigurationManager.Instance.GetBoolValue(EXIT_ON_FAIL_KEY, false))
                {
                    Application.Quit();
                }
            }
		}

		/// <summary>
		/// A failed challenge saves false, then quits or moves on depending on the exit flag.
		/// </summary>
		protected override void OnFailed()
		{
			base.OnFailed();
			SaveManager.Instance.Save(PASSED_ADVERTISEMENT_AGEGATE_KEY, false);
            if (ConfigurationManager.Instance.GetBoolValue(EXIT_ON_FAIL_KEY, true))
            {
                Application.Quit();
            }
            else
            {
                FlowManager.Instance.TriggerAction(NextViewKey);
            }
        }

		protected override void OnSuccess()
		{
			base.OnSuccess();
            SaveManager.Instance.Save(PASSED_ADVERTISEMENT_AGEGATE_KEY, true);
            FlowManager.Instance.TriggerAction(NextViewKey);
        }
	}
}
