using UnityEngine;

/// <summary>
/// Nail's pattern layer: one pattern (tiled over the nail) or one tip (slid along the nail),
/// tinted with a game colour. The pattern view's slider drives SliderRatio, which gives the
/// pattern's size or the tip's offset.
/// </summary>
public class NailPatternsLayer : BaseNailLayer
{
	public const string PATTERN_TEXTURE_PATH = "Textures/Patterns/";
	public const string TIP_TEXTURE_PATH = "Textures/Tips/";
	private const string TEXTURE_PROPERTY = "_MainTex";
	private const string COLOR_PROPERTY = "_Color";

	public Renderer m_PatternRenderer = null;

	/// <summary>
	/// Tiling of the pattern at both ends of the slider: the smallest ratio shows the most (smallest) tiles.
	/// </summary>
	public float m_MaxPatternTiling = 9.0f;
	public float m_MinPatternTiling = 2.0f;

	/// <summary>
	/// Vertical offset of the tip at both ends of the slider.
	/// </summary>
	public float m_MinTipYOffset = -1.0f;
	public float m_MaxTipYOffset = 0.0f;

	public string m_PatternId = string.Empty;
	public string m_ColorId = string.Empty;
	public GameEnums.ePatternType m_PatternType = GameEnums.ePatternType.PATTERN;
	public bool m_IsModified = false;

	private float m_SliderRatio = 0.5f;

	public float SliderRatio
	{
		get { return m_SliderRatio; }
		set { m_SliderRatio = Mathf.Clamp01(value); }
	}

	/// <summary>
	/// Raises the nail shape set event.
	/// </summary>
	/// <param name="shapeMask">Shape mask.</param>
	public override void OnShapeSet(Texture2D shapeMask)
	{
		base.OnShapeSet(shapeMask);
		SetMaskTexture(m_PatternRenderer, shapeMask);
	}

	/// <summary>
	/// Resets the layer to no pattern, no colour and the slider in its middle.
	/// </summary>
	public override void ResetLayer(bool notify = true)
	{
		base.ResetLayer(notify);
		m_ColorId = string.Empty;
		m_SliderRatio = 0.5f;
		m_IsModified = false;
		UpdatePatternTexture(NailPatternView.EMPTY_NAIL_ID, GameEnums.ePatternType.PATTERN, notify);
	}

	/// <summary>
	/// Shows the pattern or tip of that id (nothing for the empty pattern).
	/// </summary>
	public void UpdatePatternTexture(string patternId, GameEnums.ePatternType patternType, bool notify)
	{
		m_PatternId = patternId;
		m_PatternType = patternType;

		Texture2D texture = null;
		if(!string.IsNullOrEmpty(patternId) && !patternId.Equals(NailPatternView.EMPTY_NAIL_ID))
		{
			texture = Resources.Load((patternType == GameEnums.ePatternType.TIP ? TIP_TEXTURE_PATH : PATTERN_TEXTURE_PATH) + patternId) as Texture2D;
		}

		if(m_PatternRenderer != null)
		{
			m_PatternRenderer.enabled = texture != null;
			if(texture != null)
			{
				m_PatternRenderer.material.SetTexture(TEXTURE_PROPERTY, texture);
			}
		}

		if(patternType == GameEnums.ePatternType.TIP)
		{
			UpdateYOffset();
		}
		else
		{
			UpdateScale();
		}

		Notify(notify, patternId, GameEnums.eNailActivityChange.ITEM_ID, patternId);
	}

	/// <summary>
	/// Tints the pattern with a colour of GameConstants.GAME_COLORS.
	/// </summary>
	public void UpdateColor(string colorId, bool notify)
	{
		m_ColorId = colorId;

		if(m_PatternRenderer != null && GameConstants.GAME_COLORS.ContainsKey(colorId))
		{
			m_PatternRenderer.material.SetColor(COLOR_PROPERTY, GameConstants.GAME_COLORS[colorId].m_ColourBase);
		}

		Notify(notify, m_PatternId, GameEnums.eNailActivityChange.PATTERN_COLOR, colorId);
	}

	/// <summary>
	/// Sizes the pattern from SliderRatio, keeping it centred on the nail.
	/// </summary>
	public void UpdateScale()
	{
		float tiling = Mathf.Lerp(m_MaxPatternTiling, m_MinPatternTiling, m_SliderRatio);
		SetTextureTransform(new Vector2(tiling, tiling), new Vector2((1.0f - tiling) * 0.5f, (1.0f - tiling) * 0.5f));
	}

	/// <summary>
	/// Slides the tip along the nail from SliderRatio.
	/// </summary>
	public void UpdateYOffset()
	{
		SetTextureTransform(Vector2.one, new Vector2(0.0f, Mathf.Lerp(m_MinTipYOffset, m_MaxTipYOffset, m_SliderRatio)));
	}

	/// <summary>
	/// Reports the slider's value once the player lets it go.
	/// </summary>
	public void CheckProgress()
	{
		Notify(true, m_PatternId, GameEnums.eNailActivityChange.PATTERN_SCALE, m_SliderRatio);
	}

	private void SetTextureTransform(Vector2 scale, Vector2 offset)
	{
		if(m_PatternRenderer != null)
		{
			m_PatternRenderer.material.SetTextureScale(TEXTURE_PROPERTY, scale);
			m_PatternRenderer.material.SetTextureOffset(TEXTURE_PROPERTY, offset);
		}
	}

	private void Notify(bool notify, string itemId, GameEnums.eNailActivityChange change, object value)
	{
		if(notify && CheckRegisteredObserver())
		{
			GameEnums.eNailViewActivity activity = m_PatternType == GameEnums.ePatternType.TIP ? GameEnums.eNailViewActivity.TIP : GameEnums.eNailViewActivity.PATTERNS;
			NotifyObservers(new ProgressFeedbackIcon.FeedbackData(itemId, activity, change, value));
		}
	}
}
