/*
 * Holds one nail's placement, width, pattern, tip and sticker settings, and restores them to
 * defaults. Reset clears the transform and width, then calls ResetContent, which reloads pattern
 * and tip values and clears stickers and the modified flag, so content can be wiped while the nail
 * keeps its place.
 */
using UnityEngine;

public class NailData
{
    const float DEFAULT_SCALE_WIDTH = 1f;
    const float DEFAULT_PATTERN_SCALE = 5.5f;
    const string DEFAULT_PATTERN_ID = "";
    const string DEFAULT_PATTERN_COLOR_ID = "";
    const float DEFAULT_TIPS_Y_OFFSET = -0.5f;
    const string DEFAULT_TIPS_ID = "";
    const string DEFAULT_TIPS_COLOR_ID = "";
    const string DEFAULT_STICKER_XML = "";
    const bool DEFAULT_IS_MODIFIED = false;

    public Vector3 position;
    public Quaternion rotation;
    public Vector3 scale;
    public float m_ScaleWidth;
    public GameEnums.eFingerType m_NailType;

    public string m_StickerXML;

    public float m_PatternScale;        // image's scale
    public string m_PatternColorId;
    public Color m_PatternColor;
    public string m_PatternId;

    public float m_TipsYOffset;
    public string m_TipsColorId;
    public Color m_TipsColor;
    public string m_TipsId;

    public bool m_IsModified;
    public bool m_IsFirstTimeModified;

	/// <summary>
	/// Leaves every field at its type default, including an all-zero rotation, so Reset is needed
	/// before the values mean anything.
	/// </summary>
	public NailData()
	{
	}

	public void Reset()
	{
		position = Vector3.zero;
		// Setting eulerAngles to zero writes the identity rotation back into the field.
		rotation.eulerAngles = Vector3.zero;
		scale = Vector3.one;

        m_ScaleWidth = ConfigurationManager.Instance.GetFloatValue("DefaultNailScaleWidth", DEFAULT_SCALE_WIDTH);

        ResetContent();
    }

    public void ResetContent()
    {
        // Each value is read by key, with the matching constant passed as the fallback argument.
        m_PatternScale = ConfigurationManager.Instance.GetFloatValue("DefaultNailPatternScale", DEFAULT_PATTERN_SCALE);
        m_PatternId = ConfigurationManager.Instance.GetStringValue("DefaultNailPatternID", DEFAULT_PATTERN_ID);
        m_PatternColorId = ConfigurationManager.Instance.GetStringValue("DefaultNailPatternColorID", DEFAULT_PATTERN_COLOR_ID);

        m_TipsYOffset = ConfigurationManager.Instance.GetFloatValue("DefaultNailTipsYOffset", DEFAULT_TIPS_Y_OFFSET);
        m_TipsId = ConfigurationManager.Instance.GetStringValue("DefaultNailTipsID", DEFAULT_TIPS_ID);
        m_TipsColorId = ConfigurationManager.Instance.GetStringValue("DefaultNailTipsColorID", DEFAULT_TIPS_COLOR_ID);

        // Colours, nail type and m_IsFirstTimeModified are left as they were.
        m_StickerXML = DEFAULT_STICKER_XML;
        m_IsModified = DEFAULT_IS_MODIFIED;
    }
}
