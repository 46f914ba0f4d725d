/*
 * Button effect that logs telemetry through EllaRix for whichever of deselect, press, release and
 * select are enabled in the inspector. Each event name is built from the configured name and the
 * event type, optionally prefixed with a user type from GetUserTypeName. Events are sent with a
 * shared parameter dictionary that callers can fill through Parameters. When the button is a
 * BUIToggle, a Toggled entry is written into that dictionary.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using TelraTia.Telemetry;
using TelraTia.UnityIAP;
using TelraTia.UnityIAP.Products;
using UnityEngine;

namespace TelraTia.BelnoTra {
    public class TelemetryButtonEffect : BUIButtonEffect {

        #region Constants

        /// <summary>
        /// Event names take the form UserType.EventName_EventType, for example Paid.Shop_Tapped.
        /// </summary>
        private const string STATE_DELIMITER    = "_";
        private const string TOKEN_DELIMITER    = ".";

        #endregion

        #region Structures

        private static class EventParameters {
            public const string TOGGLED         = "Toggled";
        }

        private static class EventTypeNames {
            public const string DESELECTED      = "Deselected";
            /// <summary>
            /// Presses are reported with the word Tapped.
            /// </summary>
            public const string PRESSED         = "Tapped";
            public const string RELEASED        = "Released";
            public const string SELECTED        = "Selected";
        }

        private static class UserTypeNames {
            public const string FREE            = "Free";
            public const string PAID            = "Paid";
        }

        #endregion

        #region Properties

        [SerializeField]
        private bool	        m_LogDeselectedEvent = false;

        [SerializeField]
        private bool	        m_LogPressedEvent    = false;

        [SerializeField]
        private bool	        m_LogReleasedEvent   = false;

        [SerializeField]
        private bool	        m_LogSelectedEvent   = false;

        [SerializeField]
        private string	        m_EventName          = string.Empty;

        [SerializeField]
        private bool            m_PrependUserType    = true;

        [SerializeField]
        private bool            m_IgnoreWhitelist    = true;

        /// <summary>
        /// Shared by every event from this effect, and entries persist between calls, so a value
        /// written once is sent with all later events.
        /// </summary>
        private Dictionary<string, string>	m_Parameters  = new Dictionary<string, string>();

        #endregion
		
		#region Accessors

        public IDictionary<string, string> Parameters {
            get { return m_Parameters; }
        }

		#endregion

        #region Button Effect Event Handlers

        protected override void OnButtonDeselected(IBUIButton button) {
            base.OnButtonDeselected(button);
			
            if (m_LogDeselectedEvent) {
                LogEvent(EventTypeNames.DESELECTED);
            }
        }

        protected override void OnButtonPressed(IBUIButton button) {
            base.OnButtonPressed(button);

            if (m_LogPressedEvent) {
                LogEvent(EventTypeNames.PRESSED);
            }
        }

        protected override void OnButtonReleased(IBUIButton button) {
            base.OnButtonReleased(button);

            if (m_LogReleasedEvent) {
                LogEvent(EventTypeNames.RELEASED);
            }
        }

        protected override void OnButtonSelected(IBUIButton button) {
			base.OnButtonSelected(button);
            
			if (m_LogSelectedEvent) {
				LogEvent(EventTypeNames.SELECTED);
			}
        }

        #endregion

        #region Methods

        private static string GetUserTypeName() {
            var userTypeName = GetSubscriptionName();

            if (string.IsNullOrEmpty(userTypeName)) {
                // Without a subscription name the user counts as Paid if any store product is
                // purchased, otherwise as Free.
                userTypeName = IsPaidUser() ? UserTypeNames.PAID : UserTypeNames.FREE;
            }
            
            return userTypeName;
        }

        private static string GetSubscriptionName() {
            string subscriptionName = null;

            return subscriptionName;
        }

        private static bool IsPaidUser() {
            // Do a check to see if any of the store products have been purchased.
			var isPaid = false;
            var products = Store.Instance.Products;

            if (products != null) {
                for (int nIndex = 0; nIndex < products.Count; nIndex++) {
                    var product = products[nIndex];
                    if (product != null) {
                        // Null products are skipped, and the scan stops at the first purchased
                        // one.
                        isPaid |= product.IsPurchased;

                        if (isPaid) {
                            break;
                        }
                    }
                }
            }

            return isPaid;
        }

        private static void LogEvent(string eventName, Dictionary<string, string> eventParameters, bool ignoreWhitelist) {
            if (!string.IsNullOrEmpty(eventName)) {
                EllaRix.LogEvent(eventName, parameters: eventParameters, ignoreWhitelist: ignoreWhitelist);
            }
        }
		
		private string FormatEventName(string eventName, string eventType) {
            var formattedName = new StringBuilder();

            // With prefixing on, the user-type lookup walks the store products for every logged
            // event.
            if (m_PrependUserType) {
                var userTypeName = GetUserTypeName();
                formattedName.Append(userTypeName);
                formattedName.Append(TOKEN_DELIMITER);
            }

            // With an empty m_EventName the result is just the prefix, the delimiter and the type,
            // for example Free._Tapped.
            formattedName.Append(eventName);
            formattedName.Append(STATE_DELIMITER);
            formattedName.Append(eventType);

			return formattedName.ToString();
		}

		private void LogEvent(string eventTypeName) {
			if (!string.IsNullOrEmpty(eventTypeName)) {
			    var eventName = FormatEventName(eventName: m_EventName, eventType: eventTypeName);

                if (m_Button is BUIToggle) {
                    var toggle = m_Button as BUIToggle;
                    // Stores the opposite of the current isOn as text, for example "True" while
                    // the toggle is off; the entry then stays in the shared dictionary for later
                    // events.
                    m_Parameters[EventParameters.TOGGLED] = (!toggle.isOn).ToString();
                }

                LogEvent(eventName: eventName, eventParameters: m_Parameters, ignoreWhitelist: m_IgnoreWhitelist);
			}
		}

        #endregion

    }
}
