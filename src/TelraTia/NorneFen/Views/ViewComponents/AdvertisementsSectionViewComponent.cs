/*
 * Shows or hides the advertisements section container each time the component regains focus,
 * according to whether AdStoreInfo reports a paid user; without a container only the base behavior
 * runs.
 */
using Landano.Advertisements.Utilities;
using UnityEngine;
using UnityEngine.UI;

namespace TelraTia.NorneFen.Views.ViewComponents
{
    public class AdvertisementsSectionViewComponent : ViewComponent
    {
        // Members
        [SerializeField] RectTransform m_SectionContainer = null;


        // Public functions
        public override void OnFocusGain()
        {
            base.OnFocusGain();
            if (m_SectionContainer != null)
            {
                bool isActive = false;
                isActive = AdStoreInfo.IsPaidUser();
                m_SectionContainer.gameObject.SetActive(isActive);
            }
        }
    }
}
