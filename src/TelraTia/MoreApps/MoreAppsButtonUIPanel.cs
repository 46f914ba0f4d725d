using UnityEngine;

namespace TelraTia.MoreApps
{
	/// <summary>
	/// The panel the more apps button slides in and out with. The button moves its hidden
	/// position along the axis named here, by the offset its location asks for; the panel tells
	/// the button when it slides and when it is displayed or hidden.
	/// </summary>
	public class MoreAppsButtonUIPanel : UIPanel
	{
		public enum eCustomSlideAxis
		{
			X,
			Y
		}

		public eCustomSlideAxis m_CustomSlideAxis = eCustomSlideAxis.X;

		public override void Show(bool playSFX = true, bool canPause = true, bool useUnscaledTime = false)
		{
			base.Show(playSFX, canPause, useUnscaledTime);
			SetButtonStatus(m_CurrentAnimation != null ? MoreAppsService.eMoreAppsButtonStatus.SLIDING_IN : MoreAppsService.eMoreAppsButtonStatus.DISPLAYED);
		}

		public override void Hide(float duration, bool playSFX = true, bool canPause = true, bool useUnscaledTime = false)
		{
			base.Hide(duration, playSFX, canPause, useUnscaledTime);
			SetButtonStatus(m_CurrentAnimation != null ? MoreAppsService.eMoreAppsButtonStatus.SLIDING_OUT : MoreAppsService.eMoreAppsButtonStatus.HIDDEN);
		}

		protected override void InterpolationCompleteDelegate(GameObject animatedObject)
		{
			base.InterpolationCompleteDelegate(animatedObject);
			SetButtonStatus(m_IsHidden ? MoreAppsService.eMoreAppsButtonStatus.HIDDEN : MoreAppsService.eMoreAppsButtonStatus.DISPLAYED);
		}

		private void SetButtonStatus(MoreAppsService.eMoreAppsButtonStatus status)
		{
			MoreAppsButton button = GetComponentInParent<MoreAppsButton>();
			if (button != null)
			{
				button.SetCurrentStatus(status);
			}
		}
	}
}
