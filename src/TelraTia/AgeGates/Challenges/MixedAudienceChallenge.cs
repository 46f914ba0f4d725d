using System;
using UnityEngine;

namespace TelraTia.AgeGates.Challenges
{
	/// <summary>
	/// COPPA Mixed Audience age gate challenge
	/// </summary>
	public class MixedAudienceChallenge : AgeGateChallenge
	{
		/// <summary>
		/// The length of the A g e_ STRING.
		/// </summary>
		public const int AGE_STRING_LENGTH = 3;
		/// <summary>
		/// The MA x_ AG e_ STRIN g_ LENGTH.
		/// </summary>
		public const int MAX_AGE_STRING_LENGTH = 3;
		/// <summary>
		/// The m min age.
		/// </summary>
		private int m_MinAge;
		/// <summary>
		/// The m max age.
		/// </summary>
		private int m_MaxAge = AgeGateChallenge.DEFAULT_MAX_AGE;

		/// <summary>
		/// Gets or sets the max age.
		/// </summary>
		/// <value>The max age.</value>
		public int MaxAge
		{
			get { return m_MaxAge; }
			set { m_MaxAge = value; }
		}

		/// <summary>
		/// Gets or sets the min age.
		/// </summary>
		/// <value>The min age.</value>
		public int MinAge
		{
			get { return m_MinAge; }
			set { m_MinAge = value; }
		}

		/// <summary>
		/// Gets a value indicating whether this instance enable reset button.
		/// </summary>
		/// <value><c>true</c> if enable reset button; otherwise, <c>false</c>.</value>
		public override bool EnableResetInputButton { get { return true; } }

		/// <summary>
		/// Gets a value indicating whether this instance enable OK button.
		/// </summary>
		/// <value><c>true</c> if enable OK button; otherwise, <c>false</c>.</value>
		public override bool EnableOkButton { get { return true; } }

		/// <summary>
		/// Gets a value indicating whether this instance attempt on button press.
		/// </summary>
		/// <value><c>true</c> if attempt on button press; otherwise, <c>false</c>.</value>
		public override bool ChallengeOnButtonPress { get { return false; } }

		/// <summary>
		/// Gets the max length of the input field
		/// </summary>
		/// <value>The length of the max input.</value>
		public override int MaxInputLength { get { return MAX_AGE_STRING_LENGTH; } }

		/// <summary>
		/// Call to attempt to 
		/// </summary>
		/// <param name="value">User response.</param>
		/// <param name="responseCallback">Response callback.</param>
		public override void Attempt(string value, Action<eResponse> responseCallback)
		{
			eResponse response = eResponse.NONE;

			if (IsValidResponse(value))
			{
				int age;
				if (int.TryParse(value, out age) &&
					(age >= m_MinAge) &&
					(age <= m_MaxAge))
				{
					// Get the current date
					int currentDate = DateTime.Now.Year;
					int birthyear = currentDate - age;
					SaveManager.Instance.Save("BIRTHYEAR", birthyear);
					Landano.Advertisements.AdvertisementHelper.UpdateUnderageStatus();
					response = eResponse.SUCCESS;
				}
				else
				{
					response = eResponse.FAIL;
				}
			}

			// Call the callback with our response
			if ((response != eResponse.NONE) &&
				(responseCallback != null))
			{
				responseCallback(response);
			}
		}

		/// <summary>
		/// Call to determine if we have a valid challenge response
		/// </summary>
		/// <param name="input">Input.</param>
		public override bool IsValidResponse(string input)
		{
			return (string.IsNullOrEmpty(input) == false) && (input.Length <= AGE_STRING_LENGTH);
		}

		/// <summary>
		/// Resets the self.
		/// </summary>
		public override void Reset()
		{
			m_Title = GetLocalizedString("AGEGATE_DISABLE_ADS");
			m_Prompt = GetLocalizedString("AGEGATE_AGE");
		}
	}
}
