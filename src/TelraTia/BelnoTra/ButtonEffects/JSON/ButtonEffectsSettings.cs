/*
 * Holds the per-button settings read from one entry of the ButtonEffects configuration section: an
 * optional flow action name and an optional age-gate flag. Each stays unset when its key is
 * absent, and a null table leaves both unset.
 */
using System.Collections;

namespace TelraTia.BelnoTra.ButtonEffects.JSON {
	public class ButtonEffectsSettings {

        #region Structures

	    private static class Keys {
		    public const string FLOW_ACTION		    = "FlowAction";
            public const string USE_AGE_GATE        = "UseAgeGate";
        }

	    #endregion

		#region Properties

		private string m_FlowAction = string.Empty;
        /// <summary>
        /// Null means the flag was not defined for this button.
        /// </summary>
        private bool? m_UseAgeGate;

        #endregion

		#region Constructors

		public ButtonEffectsSettings(Hashtable hashtable) {
			if (hashtable != null) {

			    // Flow Action
			    if (hashtable.ContainsKey(Keys.FLOW_ACTION)) {
			        m_FlowAction = hashtable.GetValue(Keys.FLOW_ACTION, string.Empty);
			    }

                // Age Gate Entry
			    if (hashtable.ContainsKey(Keys.USE_AGE_GATE)) {
			        // The as cast yields null for any value that is not a bool, so such an entry
			        // counts as undefined.
			        m_UseAgeGate = hashtable[Keys.USE_AGE_GATE] as bool?;
			    }
			}
		}

        #endregion

		#region Accessors

	    public string FlowAction {
	        get { return m_FlowAction; }
		}

	    /// <summary>
	    /// Applies the value from the configuration if it's defined.
	    /// </summary>
	    /// <param name="currentValue">The value that will be set.</param>
	    public void UseAgeGate(ref bool currentValue) {
	        if (m_UseAgeGate != null) {
	            currentValue = (bool)m_UseAgeGate;
	        }
        }

        #endregion

    }
}
