using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;

namespace TelraTia.Localization
{
    /// <summary>
    /// A <see cref="MonoBehaviour"/> that manages localized <see cref="Font"/> information.
    /// </summary>
    public class LocalizedFontController : SingletonComponent<LocalizedFontController>
    {
        #region Fields
        
        [SerializeField, Tooltip( "Font override details according to locale." )]
        private List<LocalizedFontData> m_LocalizedFontDataList = new List<LocalizedFontData>();

        #endregion Fields

        #region Properties
        
        /// <summary>
        /// Gets and sets a collection of <see cref="Font"/> override details according to locale.
        /// </summary>
        /// <value>Collection of <see cref="Font"/> override details according to locale.</value>
        public List<LocalizedFontData> FontData
        {
            get { return m_LocalizedFontDataList; }
            set { m_LocalizedFontDataList = value; }
        }

        #endregion Properties

        #region Public Methods

        /// <summary>
        /// Clears font data.
        /// </summary>
        public override void Clear()
        {
            m_LocalizedFontDataList.Clear();
        }

        /// <summary>
        /// Returns the most appropriate <see cref="LocalizedFontData"/> according to locale.
        /// </summary>
        /// <param name="font">The <see cref="Font"/> for which to retrieve localized <see cref="Font"/> data.</param>
        /// <returns><see cref="LocalizedFontData"/> object.</returns>
        public LocalizedFontData GetLocalizedFontData( Font font )
        {
            string language = GetLanguage();

            return GetLocalizedFontDataForLanguage( font, language );
        }

        /// <summary>
        /// Returns the most appropriate <see cref="LocalizedFontData"/> for a specific language.
        /// </summary>
        /// <remarks>This method can be used to retrieve localized font overrides for the device settings language (as opposed to the locale).</remarks>
        /// <param name="font">The <see cref="Font"/> for which to retrieve localized data.</param>
        /// <param name="language">The language for which to retrieve the override data (for example: "zh-HANT")</param>
        /// <returns><see cref="LocalizedFontData"/> object.</returns>
        public LocalizedFontData GetLocalizedFontDataForLanguage( Font font, string language )
        {
            LocalizedFontData localizedFontData = new LocalizedFontData();

            // Find matching language & original font
            for ( int i = 0; i < m_LocalizedFontDataList.Count; i++ )
            {
                LocalizedFontData fontData = m_LocalizedFontDataList[i];
                if ( fontData != null && !string.IsNullOrEmpty( language ) && fontData.Language == language && fontData.DefaultFont == font )
                {
                    localizedFontData = fontData;
                    break;
                }
            }

            return localizedFontData;
        }

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Returns the current language.
        /// </summary>
        /// <returns>The locale language or <c>null</c>.</returns>
        private string GetLanguage()
        {
            string language = null;

            if ( !LocalizationManager.IsInstanceNull )
            {
                language = LocalizationManager.Instance.Language;
            }

            return language;
        }

        #endregion Private Methods
    }

    /// <summary>
    /// Localized font details.
    /// </summary>
    [Serializable]
    public class LocalizedFontData
    {
        #region Fields

        [SerializeField, Tooltip( "The Font to which override data applies." )]
        private Font m_DefaultFont;

        [SerializeField, Tooltip( "The locale code to which override data applies." )]
        [FormerlySerializedAs( "m_LocalizedFontKey" )]
        private string m_Language = string.Empty;

        [SerializeField, Tooltip( "The Font used to override the default Font." )]
        private Font m_LocalizedFont;

        [SerializeField, Tooltip( "The factor by which the override Font should be scaled." )]
        private float m_LocalizedFontScale = 1.0f;

        [SerializeField, Tooltip( "The amount by which the override Font should be offset." )]
        [FormerlySerializedAs( "m_LocalizedOffset" )]
        private Vector3 m_LocalizedFontOffset = Vector3.zero;

        #endregion Fields

        #region Properties

        /// <summary>
        /// Gets the default <see cref="Font"/>.
        /// </summary>
        /// <value>The default <see cref="Font"/>.</value>
        public Font DefaultFont
        {
            get { return m_DefaultFont; }
        }

        /// <summary>
        /// Gets the locale language code of the <see cref="Font"/> override data.
        /// </summary>
        /// <value>The locale language code of the <see cref="Font"/> override.</value>
        public string Language
        {
            get { return m_Language; }
        }

        /// <summary>
        /// Gets the override <see cref="Font"/>.
        /// </summary>
        /// <value>The override <see cref="Font"/>.</value>
        public Font LocalizedFont
        {
            get { return m_LocalizedFont; }
        }

        /// <summary>
        /// Gets the amount by which the override <see cref="Font"/> should be scaled.
        /// </summary>
        /// <value>The amount by which the override <see cref="Font"/> should be scaled.</value>
        public float LocalizedFontScale
        {
            get { return m_LocalizedFontScale; }
        }

        /// <summary>
        /// Gets the amount by which the override <see cref="Font"/> should be offset.
        /// </summary>
        /// <value>The amount by which the override <see cref="Font"/> should be offset.</value>
        public Vector3 LocalizedFontOffset
        {
            get { return m_LocalizedFontOffset; }
        }

        #endregion Properties
    }
}
