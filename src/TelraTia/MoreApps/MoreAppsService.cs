/*
 * Holds the MoreApps button's current status and invokes one delegate each time the status is set,
 * even when the value is unchanged.
 */
using System;

namespace TelraTia.MoreApps {
	public class MoreAppsService {
		public enum eMoreAppsButtonStatus {
			UNKOWN,
			DISPLAYED,
			HIDDEN,
			WILL_DISPLAY,
			SLIDING_OUT,
			SLIDING_IN,
			ACTIVE,
			IN_ACTIVE,
			INTERNAL_ERROR,
			NO_APP_ICONS_FOUND,
            SWITCH_ICON
		};
        /// <summary>
        /// Starts as an empty lambda, so SetMoreAppsStatus can call it before anything subscribes.
        /// </summary>
        public Action<eMoreAppsButtonStatus> onMoreAppStatusChanged = (status) => { };  
		private eMoreAppsButtonStatus m_CurrentStatus;

		public eMoreAppsButtonStatus CurrentStatus {
			get { return m_CurrentStatus; }
		}

		public void SetMoreAppsStatus (eMoreAppsButtonStatus status) {
			m_CurrentStatus = status;
			onMoreAppStatusChanged (status);
		}
	}
}
