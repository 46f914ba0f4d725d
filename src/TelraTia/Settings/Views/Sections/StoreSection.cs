/*
 * Builds the store banner of the settings menu from the configuration. When the base section finds
 * the section enabled, it calls Initialize. Initialize replaces the banner image and text prefabs
 * under their anchors, gives the banner background its own copy of the configured material, and
 * passes the flow action and graphics to the store button. The created banner objects and the
 * material copy are kept in fields, so a later configuration destroys them before making new ones.
 */
using TelraTia.BelnoTra;
using TelraTia.Settings.ButtonEffects;
using TelraTia.Settings.Configurations;
using UnityEngine;

namespace TelraTia.Settings.Views.Sections
{
    public class StoreSection : SettingsSection
    {
        // Members
        [Header("Store Section")]
        [SerializeField] private BUIImage m_StoreBannerBackground = null;
        [SerializeField] private BUIButton m_StoreButton = null;
        [SerializeField] private BUIBackground m_DefaultBackground = null;
        [SerializeField] private RectTransform m_BannerImageAnchor = null;
        [SerializeField] private RectTransform m_BannerTextAnchor = null;
        private GameObject m_StoreBannerImage = null;
        private GameObject m_StoreBannerText = null;
        private Material m_StoreBannerMaterial = null;


        // Protected functions
        protected override void Initialize(SettingsConfiguration config)
        {
            base.Initialize(config);
            if (m_StoreBannerImage != null)
            {
                // Removes the banners from an earlier configuration so that repeated
                // configurations don't stack copies under the anchors; with a null config they are
                // removed and nothing replaces them.
                Destroy(m_StoreBannerImage);
            }
            if (m_StoreBannerText != null)
            {
                Destroy(m_StoreBannerText);
            }
            if (config != null)
            {
                // A missing prefab or anchor yields null, so that banner slot stays empty.
                m_StoreBannerImage = InstantiateAnchoredPrefab(config.StoreBannerImagePrefab, m_BannerImageAnchor);
                m_StoreBannerText = InstantiateAnchoredPrefab(config.StoreBannerTextPrefab, m_BannerTextAnchor);
                SetBackgroundMaterial(config.StoreBannerBackgroundMaterial);
                SetStoreButtonFlowAction(config.StoreFlowAction);

                InitializeStoreButtonEffect();
            }
        }


        // Private functions
        private GameObject InstantiateAnchoredPrefab(GameObject prefab, Transform anchor)
        {
            GameObject instantiatedObject = null;
            if (prefab != null && anchor != null)
            {
                instantiatedObject = Instantiate(prefab);
                // Passing false for worldPositionStays keeps the prefab's local position, rotation
                // and scale relative to the anchor.
                instantiatedObject.transform.SetParent(anchor, false);
            }
            return instantiatedObject;
        }
        private void SetBackgroundMaterial(Material material)
        {
            // Every configuration clones the material, so the previous clone is destroyed first; a
            // null material leaves the current banner material and the default background
            // untouched.
            if (m_StoreBannerBackground != null && material != null)
            {
                if (m_StoreBannerMaterial != null)
                {
                    Destroy(m_StoreBannerMaterial);
                }
                m_StoreBannerMaterial = Instantiate(material);
                m_StoreBannerBackground.material = m_StoreBannerMaterial;
                if (m_DefaultBackground != null)
                {
                    // The default background is hidden once the banner has its own material.
                    m_DefaultBackground.enabled = false;
                }
            }
        }
        private void SetStoreButtonFlowAction(string action)
        {
            if (m_StoreButton != null)
            {
                FlowButtonEffect flowButton = m_StoreButton.GetComponent<FlowButtonEffect>();
                if (flowButton != null)
                {
                    flowButton.Action = action;
                }
            }
        }

        private void InitializeStoreButtonEffect()
        {
            if (m_StoreButton != null)
            {
                StoreButtonEffect storeButtonEffect = m_StoreButton.GetComponent<StoreButtonEffect>();
                if (storeButtonEffect != null)
                {
                    storeButtonEffect.SetGraphics();
                }
            }
        }
    }
}
