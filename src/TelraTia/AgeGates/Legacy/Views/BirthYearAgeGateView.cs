using System;
using UnityEngine;

namespace TelraTia.AgeGates.Legacy.Views
{
	/// <summary>
	/// The older age gate screen: the player keys in a birth year on UIButtons whose action keys are the digits
	/// ("DELETE" takes the last one back). Four digits are checked at once: an age between the adulthood age and the
	/// maximum age passes; a wrong year clears the entry, and the last allowed attempt fails the gate. "CLOSE" leaves it.
	/// </summary>
	public class BirthYearAgeGateView : View
	{
		#region Constants
		protected const string CLOSE_ACTION_KEY = "CLOSE";
		protected const string DELETE_ACTION_KEY = "DELETE";
		private const int YEAR_LENGTH = 4;
		private const int MAXIMUM_AGE = 114;
		#endregion

		#region Member variables
		[SerializeField] protected TextMesh m_YearText = null;
		[SerializeField] protected int m_MaximumAttempts = 3;

		private string m_EnteredYear = string.Empty;
		private int m_AttemptsLeft;
		private bool m_IsDone;
		#endregion

		#region MonoBehaviour functions
		protected override void Awake()
		{
			base.Awake();
			m_AttemptsLeft = Mathf.Max(1, m_MaximumAttempts);
			m_IsDone = false;
			SetEnteredYear(string.Empty);
		}
		#endregion

		#region Public functions
		public override void OnNotify(ISubject subject, object args)
		{
			base.OnNotify(subject, args);

			UIButton button = subject as UIButton;
			if (m_IsDone || button == null || !(args is ButtonComponent.ButtonState) ||
				(ButtonComponent.ButtonState)args != ButtonComponent.ButtonState.ButtonFire)
			{
				return;
			}

			string actionKey = button.m_ActionKey ?? string.Empty;
			if (actionKey == CLOSE_ACTION_KEY)
			{
				m_IsDone = true;
				FlowManager.Instance.TriggerAction(CLOSE_ACTION_KEY);
			}
			else if (actionKey == DELETE_ACTION_KEY)
			{
				if (m_EnteredYear.Length > 0)
				{
					SetEnteredYear(m_EnteredYear.Substring(0, m_EnteredYear.Length - 1));
				}
			}
			else if (actionKey.Length == 1 && char.IsDigit(actionKey[0]) && m_EnteredYear.Length < YEAR_LENGTH)
			{
				SetEnteredYear(m_EnteredYear + actionKey);
				if (m_EnteredYear.Length == YEAR_LENGTH)
				{
					CheckEnteredYear();
				}
			}
		}
		#endregion

		#region Protected functions
		protected virtual void OnSuccess()
		{
			m_IsDone = true;
		}

		protected virtual void OnFailed()
		{
			m_IsDone = true;
		}
		#endregion

		#region Private functions
		private void CheckEnteredYear()
		{
			int age = DateTime.Now.Year - int.Parse(m_EnteredYear);
			if (age >= Landano.Advertisements.AdvertisementHelper.AdulthoodAge() && age <= MAXIMUM_AGE)
			{
				OnSuccess();
				return;
			}

			m_AttemptsLeft--;
			SetEnteredYear(string.Empty);
			if (m_AttemptsLeft <= 0)
			{
				OnFailed();
			}
		}

		private void SetEnteredYear(string year)
		{
			m_EnteredYear = year;
			if (m_YearText != null)
			{
				m_YearText.text = year;
			}
		}
		#endregion
	}
}
