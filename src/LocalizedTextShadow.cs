/*
 * Draws a drop shadow under a text mesh by cloning this game object as a child, tinting the clone
 * and keeping its text, font, texture and position in step with the parent. Awake records the
 * starting character size, which later scales the shadow offset when the text is resized. Update
 * creates the shadow on first need while m_EnableShadow is set and destroys it when the flag is
 * cleared. A per-language table can replace the default offset once the refresh step runs.
 */
using UnityEngine;

/// <summary>
/// Localized text with drop shadow beneath it
/// </summary>
public class LocalizedTextShadow : LocalizedText
{
	#region Public Member Variables

	public bool m_EnableShadow;
	public Vector3 m_ShadowOffset;
	public Color m_ShadowColor;

	#endregion

	#region Local Serialized Member Variables

	[SerializeField]
	private sLanguageOffset[] m_LanguageOffsets;

	#endregion
	
	#region Private Member Variables

	/// <summary>
	/// The cloned child that renders the shadow; null while no shadow exists, which is what makes
	/// Update build a new one.
	/// </summary>
	private GameObject m_Shadow;
	/// <summary>
	/// Character size at Awake; dividing the current size by it scales the offset, e.g. size 0.2
	/// over a default of 0.1 doubles the offset.
	/// </summary>
	private float m_DefaultTextSize;
	/// <summary>
	/// Language last applied to the shadow; when it differs from the manager's language the refresh
	/// block runs even if the text is unchanged.
	/// </summary>
	private string m_CurrentLanguage;

	/// <summary>
	/// Per-language override of m_ShadowOffset, matched by exact string against the manager's
	/// language.
	/// </summary>
	[System.Serializable]
	private struct sLanguageOffset
	{
		public string m_Language;
		public Vector3 m_Offset;
	}

	#endregion
	
	#region State Methods

	/// <summary>
	/// Called when script instance is being loaded.
	/// </summary>
	protected void Awake()
	{
		m_DefaultTextSize = GetComponent<TextMesh>().characterSize;
	}

	#endregion

	#region Update Loop

	/// <summary>
	/// Called once per frame. identical to MonoBehaviours Update.
	/// </summary>
	new public void Update()
	{
		if(m_EnableShadow)
		{
			if(m_Shadow == null)
			{
				//Create Shadow by cloning this text
				m_Shadow = Instantiate(gameObject) as GameObject;
				// Parenting to this transform makes the shadow move with the text, and
				// localPosition below is then relative to the text.
				m_Shadow.transform.parent = transform;
				
				m_Shadow.transform.localScale = Vector3.one;
				
				//Set the shadows Color
				m_Shadow.GetComponent<LocalizedTextShadow>().GetComponent<TextMesh>().characterSize = m_DefaultTextSize;
				m_Shadow.GetComponent<LocalizedTextShadow>().SetTextColor(m_ShadowColor);
				
				//Disable shadow on shadow so we don't have an infinite loop.
				m_Shadow.GetComponent<LocalizedTextShadow>().m_EnableShadow = false;

				// First placement uses the default offset; any language override is applied by the
				// refresh block below.
				m_Shadow.transform.localPosition = ((GetComponent<TextMesh>().characterSize / m_DefaultTextSize) * m_ShadowOffset);
			}
		}
		else
		{
			if(m_Shadow != null)
			{
				// Clearing the reference afterwards lets a later re-enable build a fresh clone.
				Destroy(m_Shadow);
			}
			m_Shadow = null;
		}

		// Read every frame so a runtime language switch triggers the refresh below.
		string language = LocalizationManager.Instance.Language;
		//update text
		if(m_Shadow != null)
		{
			if(m_Shadow.GetComponent<LocalizedTextShadow>().CurrentText != CurrentText || m_CurrentLanguage != language)
			{
				m_CurrentLanguage = language;
				Vector3 offset = m_ShadowOffset;

				// The first matching entry wins; with no match the default m_ShadowOffset is kept.
				for(int index = 0; index < m_LanguageOffsets.Length; index++)
				{
					if(m_LanguageOffsets[index].m_Language == m_CurrentLanguage)
					{
						offset = m_LanguageOffsets[index].m_Offset;
						break;
					}
				}

				m_Shadow.GetComponent<LocalizedTextShadow>().UpdateText(CurrentText);

				float sizeOfTextMesh = GetComponent<TextMesh>().characterSize;

				// Copies the parent's current size, font and texture rather than relying on what
				// was cloned at creation.
				m_Shadow.GetComponent<TextMesh>().characterSize = sizeOfTextMesh;
				m_Shadow.GetComponent<TextMesh>().font = GetComponent<TextMesh>().font;
				m_Shadow.GetComponent<MeshRenderer>().material.mainTexture = GetComponent<MeshRenderer>().material.mainTexture;
				m_Shadow.transform.localPosition = ((sizeOfTextMesh / m_DefaultTextSize) * offset);

			}
		}
	}

	#endregion
	

}
