/*
 * Swaps a TextMesh's font for the localized font that LocalizedFontController maps to the mesh's
 * current font, and applies that mapping's character-size scale and position offset. Initialize
 * runs once: it saves the original local position and calls UpdateFont. The first time UpdateFont
 * finds a TextMesh, it also saves the character size and the BoundedText minimum, so later scaling
 * starts from those unscaled values and not from already-scaled ones. SetCharacterSize and
 * ForceRefresh apply the mapping again, and Refresh asks a sibling LocalizedText to redraw.
 */
using UnityEngine;
using TelraTia.Localization;

public class LocalizedFontText : MonoBehaviour
{
    public Vector3 m_DefaultObjectScale = Vector3.one;

    private bool m_IsInitialized = false;
    private Font m_InitialFont = null;
    private TextMesh m_TextMesh = null;
    private Vector3 m_OriginalPosition = Vector3.zero;
    private BoundedText m_BoundedText;
    /// <summary>
    /// Becomes true the first time a TextMesh is found, so the two base sizes below hold pre-scale
    /// values that later scaling multiplies.
    /// </summary>
    private bool m_HasBaseSize = false;
    private float m_BaseCharacterSize = 0f;
    private float m_BaseCharacterSizeMin = 0f;

    protected virtual void Awake()
    {
        Initialize();
    }

    public void SetCharacterSize(float characterSize)
    {
        Initialize();

        if (m_TextMesh != null)
        {
            LocalizedFontData localizedFontData = LocalizedFontController.Instance.GetLocalizedFontData(m_InitialFont);

            if (localizedFontData.LocalizedFont != null)
            {
                m_BaseCharacterSize = characterSize;
                // A requested size of 0.1 with a font scale of 1.5 gives a mesh character size of
                // 0.15. m_BaseCharacterSize keeps 0.1 for later UpdateFont calls.
                m_TextMesh.characterSize = characterSize * localizedFontData.LocalizedFontScale;

                if (m_BoundedText != null)
                {
                    // m_BoundedText is assigned only by UpdateFont after a localized font was
                    // found, so this branch runs only once such a mapping exists.
                    m_BaseCharacterSizeMin = characterSize;
                    m_BoundedText.m_CharacterSizeMin = characterSize * localizedFontData.LocalizedFontScale;
                    UpdateBoundedText(m_BoundedText, m_TextMesh.text);
                }

                transform.localScale = m_DefaultObjectScale;
            }
        }
    }

    public void ForceRefresh()
    {
        Initialize();

        if (m_TextMesh != null && m_InitialFont != null)
        {
            // Restores the font saved before localization, so UpdateFont reads the unlocalized
            // font as m_InitialFont and looks up its mapping again instead of mapping the already
            // localized font.
            m_TextMesh.font = m_InitialFont;

            if(GetComponent<Renderer>() != null)
            {
                GetComponent<Renderer>().material.mainTexture = m_InitialFont.material.mainTexture;
            }
            
            UpdateFont();
        }

        Refresh();
    }

    public void Refresh()
    {
        Initialize();

        if (m_TextMesh != null)
        {
            LocalizedText localizedText = GetComponent<LocalizedText>();

            if (localizedText != null)
            {
                localizedText.RefreshText();
            }
        }
    }

    private void Initialize()
    {
        if (!m_IsInitialized)
        {
            m_IsInitialized = true;
            // Saved once, before any offset is applied, so later offsets are added to the
            // unshifted position rather than stacking.
            m_OriginalPosition = transform.localPosition;
            UpdateFont();
        }
    }

    private void UpdateFont()
    {
        if (m_TextMesh == null)
        {
            m_TextMesh = GetComponent<TextMesh>();
        }

        if (m_TextMesh != null)
        {
            // Takes whatever font the mesh holds now. Without the reset in ForceRefresh, a second
            // pass would read the localized font here.
            m_InitialFont = m_TextMesh.font;  

            if (!m_HasBaseSize)
            {
                m_HasBaseSize = true;
                m_BaseCharacterSize = m_TextMesh.characterSize;
                BoundedText boundedText = GetComponent<BoundedText>();
                if (boundedText != null)
                {
                    m_BaseCharacterSizeMin = boundedText.m_CharacterSizeMin;
                }
            }

            LocalizedFontData localizedFontData = LocalizedFontController.Instance.GetLocalizedFontData(m_InitialFont);	

            if (localizedFontData.LocalizedFont != null)
            {
                m_TextMesh.font = localizedFontData.LocalizedFont;
                GetComponent<Renderer>().material.mainTexture = localizedFontData.LocalizedFont.material.mainTexture;
                m_TextMesh.characterSize = m_BaseCharacterSize * localizedFontData.LocalizedFontScale;

                m_BoundedText = GetComponent<BoundedText>();

                if (m_BoundedText != null)
                {
                    m_BoundedText.m_CharacterSizeMin = m_BaseCharacterSizeMin * localizedFontData.LocalizedFontScale;
                    UpdateBoundedText(m_BoundedText, m_TextMesh.text);
                }

                transform.localScale = m_DefaultObjectScale;

                // When the mapping returns the same font, no offset is applied and the position is
                // left as it is.
                if (localizedFontData.LocalizedFont != m_InitialFont)
                {
                    transform.localPosition = m_OriginalPosition + localizedFontData.LocalizedFontOffset;
                }
            }
            else
            {
                // With no mapping, any earlier offset and scale are undone.
                transform.localPosition = m_OriginalPosition;
                transform.localScale = m_DefaultObjectScale;
            }
        }
    }

    private void UpdateBoundedText(BoundedText boundedText, string text)
    {
        // Sets empty text and then the mesh's current text, so the BoundedText update runs again
        // against the new minimum size.
        boundedText.UpdateText(string.Empty);
        boundedText.UpdateText(text);
    }
}
