using UnityEngine;
using UnityEngine.UI;

namespace TelraTia.BelnoTra
{
	/// <summary>
	/// Pressed button effect.
	/// </summary>
	public class PressedButtonEffect : BUIButtonEffect
	{
		/// <summary>
		/// The DEBU g_ TAG.
		/// </summary>
		private const string DEBUG_TAG = "BelnoTra";

		/// <summary>
		/// The target BUI image to highlight if pressed
		/// </summary>
		public BUIImage m_BUIImage;

		/// <summary>
		/// The m previous color.
		/// </summary>
		private Color m_PreviousColor = Color.white;

		/// <summary>
		/// The m highlighted color.
		/// </summary>
		public Color32 m_HighlightedColor = new Color32(0x35, 0x35, 0x35, 0xFF);

		/// <summary>
		/// Ons the button pressed.
		/// </summary>
		/// <param name="button">Button.</param>
		protected override void OnButtonPressed(IBUIButton button)
		{
			base.OnButtonPressed(button);

			if (m_BUIImage != null &&
				m_BUIImage.color == Color.black)
			{
				m_PreviousColor = Color.black;
				m_BUIImage.color = m_HighlightedColor;
			}
		}

		/// <summary>
		/// Ons the button released.
		/// </summary>
		/// <param name="button">Button.</param>
		protected override void OnButtonReleased(IBUIButton button)
		{
			base.OnButtonReleased(button);

			if (m_PreviousColor == Color.black)
			{
				m_BUIImage.color = m_PreviousColor;
			}
		}

		/// <summary>
		/// Ons the button deselected.
		/// </summary>
		/// <param name="button">Button.</param>
		protected override void OnButtonDeselected(IBUIButton button)
		{
			base.OnButtonReleased(button);

			if (m_PreviousColor == Color.black)
			{
				m_BUIImage.color = m_PreviousColor;
			}
		}
	}
}
