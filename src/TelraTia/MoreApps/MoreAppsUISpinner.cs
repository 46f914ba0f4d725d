/*
 * StartSpin records the current local rotation and runs Spin. Spin turns the object from 0 to 90
 * degrees about local Y over half of m_SpinDuration, then tells the parent MoreAppsButton to
 * switch its icon while it is edge-on. It then turns from -90 back to 0, so the new face comes in
 * from the opposite side, and finally reports DISPLAYED. StopSpin cancels a running spin and snaps
 * back to the recorded rotation.
 */
using System.Collections;
using UnityEngine;

namespace TelraTia.MoreApps
{
	/// <summary>
	/// Flips the more apps button around its vertical axis to change the app it shows: the icon
	/// turns edge-on, the button switches to the next icon, and the icon turns back.
	/// </summary>
	public class MoreAppsUISpinner : MonoBehaviour
	{
		#region Serialize Tag Attributes

		[SerializeField]
		private float m_SpinDuration = 0.5f;

		#endregion

		#region Private Attributes

		private Coroutine m_SpinCoroutine;
		private Quaternion m_StartRotation = Quaternion.identity;

		#endregion

		#region Public Method

		public void StartSpin()
		{
			StopSpin();
			m_StartRotation = transform.localRotation;
			m_SpinCoroutine = StartCoroutine(Spin());
		}

		public void StopSpin()
		{
			if (m_SpinCoroutine != null)
			{
				StopCoroutine(m_SpinCoroutine);
				m_SpinCoroutine = null;
				transform.localRotation = m_StartRotation;
			}
		}

		#endregion

		#region Private Methods

		private IEnumerator Spin()
		{
			MoreAppsButton button = GetComponentInParent<MoreAppsButton>();
			float halfDuration = m_SpinDuration * 0.5f;

			yield return Turn(0f, 90f, halfDuration);

			if (button != null)
			{
				button.SetCurrentStatus(MoreAppsService.eMoreAppsButtonStatus.SWITCH_ICON);
			}

			yield return Turn(-90f, 0f, halfDuration);

			m_SpinCoroutine = null;
			if (button != null)
			{
				button.SetCurrentStatus(MoreAppsService.eMoreAppsButtonStatus.DISPLAYED);
			}
		}

		private IEnumerator Turn(float fromAngle, float toAngle, float duration)
		{
			float elapsed = 0f;
			while (elapsed < duration)
			{
				transform.localRotation = m_StartRotation * Quaternion.Euler(0f, Mathf.Lerp(fromAngle, toAngle, elapsed / duration), 0f);
				yield return null;
				// Time is added only after the frame yields, so the first frame shows fromAngle
				// exactly. Unscaled time lets the flip keep running while the manager holds
				// timeScale at 0.
				elapsed += MoreAppsManager.Instance.UseUnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime;
			}
			transform.localRotation = m_StartRotation * Quaternion.Euler(0f, toAngle, 0f);
		}

		#endregion
	}
}
