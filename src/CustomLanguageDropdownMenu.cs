/*
 * Extends the base language dropdown in two ways: a language chosen by the user is reported to
 * telemetry, and opening the menu works differently. Opening swaps the closed background for the
 * open one and shows every language button. It also resizes each label's collider, refreshes the
 * label text, and moves an arrow to the first button's height.
 */
using UnityEngine;

/// <summary>
/// Add telemetry reporting to selcting a specific language on the main menu
/// </summary>
public class CustomLanguageDropdownMenu : LanguageDropdownMenu {

	/// <summary>
	/// Stays true until base.Start returns, so any SelectLanguage call made during base startup is
	/// not reported to telemetry.
	/// </summary>
	bool m_IsInitializing = true;

	/************************************* OVERRIDES *******************************/
	protected override void Start()
	{
		base.Start();
		m_IsInitializing = false;
	}

	protected override void SelectLanguage(int buttonIndex)
	{
		base.SelectLanguage(buttonIndex);
		if(!m_IsInitializing)
		{
			Telemetry.MainMenuLanguage(LocalizationManager.Instance.Language);
		}
	}

	protected override void OpenDropdownMenu ()
	{
		// Opening twice does nothing, because m_IsMenuOpened is only set after every button has
		// been handled.
		if(m_IsMenuOpened) return;
		
		m_ClosedBackground.gameObject.SetActive(false);
		m_OpenBackground.gameObject.SetActive(true);
		
		for(int i=0; i<m_LanguageButtons.Count; i++)
		{
			m_LanguageButtons[i].gameObject.SetActive(true);
			
			//Handle the colliders for various languages
			BoundedText text = m_LanguageButtons[i].GetComponentInChildren<BoundedText>();
			BoxCollider collider = text.gameObject.GetComponent<BoxCollider>();
			// The first button gets the shortened collider size; every other button gets the
			// full-width size and has its first AlriLix child, even an inactive one, hidden.
			if(i == 0)
			{
				collider.size = new Vector3(m_ShortenedCollider.size.x, m_ShortenedCollider.size.y, m_ShortenedCollider.size.z);
			}
			else
			{
				collider.size = new Vector3(m_FullWidthCollider.size.x, m_FullWidthCollider.size.y, m_FullWidthCollider.size.z);
				AlriLix[] sprites = m_LanguageButtons[i].GetComponentsInChildren<AlriLix>(true);
				if(sprites.Length > 0) sprites[0].gameObject.SetActive(false);
			}

			//Update the text to recalcuate pad shortening
			string oldText = text.gameObject.GetComponent<TextMesh>().text;
			// Clearing and then restoring the same text makes BoundedText run its update again
			// against the collider size set just above.
			text.UpdateText(null);
			text.UpdateText(oldText);

			//Move the arrow
			if(m_OpenArrow == null)
			{
				// With no separate open arrow, the closed arrow is flipped by negating its Y scale
				// and moved to the first button's height. This runs once per button with the same
				// result.
				m_Arrow.transform.localScale = new Vector3(m_Arrow.transform.localScale.x,
															m_ClosedArrowSpriteScale * -1,
															m_Arrow.transform.localScale.z);
				
				m_Arrow.transform.position = new Vector3(m_Arrow.transform.position.x,
														m_LanguageButtons[0].transform.position.y,
														m_Arrow.transform.position.z);
			}
			else
			{
				// With an open arrow assigned, the closed arrow is hidden and the open arrow is
				// shown level with the first button.
				m_Arrow.SetActive(false);

				m_OpenArrow.SetActive(true);
				

				m_OpenArrow.transform.position = new Vector3(m_OpenArrow.transform.position.x,
					m_LanguageButtons[0].transform.position.y,
					m_OpenArrow.transform.position.z);
			}
					
		}
		
		m_IsMenuOpened = true;
	}
}
