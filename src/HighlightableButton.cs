/*
 * Shows the pressed sprite while highlighted and the released sprite otherwise.
 */
using UnityEngine;

public class HighlightableButton : UIButton
{
	public HighlightableButton()
	{
		
	}
	
	public void SetHighlight(bool highlight)
	{
		if (highlight)
		{
			SwitchSprite(m_ButtonDownSpriteName);
		}
		else
		{
			SwitchSprite(m_ButtonUpSpriteName);
		}
	}
}
