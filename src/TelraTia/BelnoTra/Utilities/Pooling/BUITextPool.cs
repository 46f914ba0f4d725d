/*
 * Pool of GameObjects, each given a BUIText whose font, layout and color settings are copied from
 * a serialized FontData and Color when the pool creates it. Awake names the container, attaches
 * the creation handler and then passes m_FillCount and m_FillInterval to TemporalFill, so
 * pre-filled instances are configured too.
 */
using System;
using TelraTia.Patterns.Pooling;
using UnityEngine;
using UnityEngine.UI;

namespace TelraTia.BelnoTra.Utilities.Pooling
{
    public class BUITextPool : GameObjectPool
    {
        #region Private

        private const string DEFAULT_INSTANCE_NAME = "Text";


        [Header("Pooling")]
        [SerializeField]
        private float m_FillInterval = 0.1f;

        [SerializeField]
        private string m_InstanceName = DEFAULT_INSTANCE_NAME;
        
        #endregion Private


        #region UI Serializable fields
      

        [SerializeField]
        private bool m_RaycastTarget;

        [SerializeField]
        private int m_FillCount = 0;

        /// <summary>
        /// Starts from Unity's stock text settings in FontData.defaultFontData.
        /// </summary>
        [SerializeField]
        private FontData m_FontData = FontData.defaultFontData;

        [SerializeField]
        private Color m_Color = Color.white;
        #endregion UI Serializable fields

        #region Properties
        /// <summary>
        /// Assigning through this property, or editing the returned object, affects only texts
        /// created afterward, since each instance receives copies of the values.
        /// </summary>
        public FontData FontData
        {
            get
            {
                return m_FontData;
            }
            set
            {
                m_FontData = value;
            }
        }
        #endregion Properties

        #region MonoBehaviour

        protected override void Awake()
        {
            base.Awake();
            this.ContainerName = typeof(BUITextPool).Name;
            ActionOnCreate += OnGameObjectCreated;
            this.TemporalFill(m_FillCount, m_FillInterval);
        }

        private void OnDestroy()
        {
            ActionOnCreate -= OnGameObjectCreated;
        }

        #endregion MonoBehaviour

        #region Methods

        private void OnGameObjectCreated(GameObject instance)
        {
            instance.name = m_InstanceName;
            var text = instance.AddComponent<BUIText>();

            // Copy fontData fields into Text.
            text.alignByGeometry = m_FontData.alignByGeometry;
            text.alignment = m_FontData.alignment;
            text.font = m_FontData.font;
            text.fontSize = m_FontData.fontSize;
            text.fontStyle = m_FontData.fontStyle;
            text.horizontalOverflow = m_FontData.horizontalOverflow;
            text.lineSpacing = m_FontData.lineSpacing;
            // Raycast targeting and color come from the pool's own fields, not from FontData.
            text.raycastTarget = m_RaycastTarget;
            text.resizeTextForBestFit = m_FontData.bestFit;
            text.resizeTextMaxSize = m_FontData.maxSize;
            text.resizeTextMinSize = m_FontData.minSize;
            text.supportRichText = m_FontData.richText;
            text.verticalOverflow = m_FontData.verticalOverflow;
            text.color = m_Color;
        }

        #endregion Methods
    }
}
