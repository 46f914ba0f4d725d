using System;

namespace TelraTia.AgeGates.Challenges
{
	/// <summary>
	/// The birth year challenge is an age gate challenger that asks the user for their year of birth
	/// </summary>
	public class BirthYearChallenge : AgeGateChallenge
	{
		/// <summary>
		/// The localization keys.
		/// </summary>
		private static class LocalizationKeys
		{
			/// <summary>
			/// The title.
			/// </summary>
			public const string TITLE = "AGEGATE_YOB";
		}

		/// <summary>
		/// The UniqueI d_ YEA r_ NAME.
		/// </summary>
		public const string NAME = "BIRTH_YEAR";

		/// <summary>
		/// The YEA r_ STRIN g_ LENGTH.
		/// </summary>
		private const int YEAR_STRING_LENGTH = 4;

		/// <summary>
		/// The m min age.
		/// </summary>
		private int m_MinAge;

		/// <summary>
		/// The m adult age.
		/// </summary>
		private int m_AdultAge = 14;

		/// <summary>
		/// The m max age.
		/// </summary>
		private int m_MaxAge = 114;	// somebody probably over 114 probably exists :(
									// but that shouldn't be COPPA compliant

		/// <summary>
		/// The m mixed audience challenge.
		/// </summary>
		private bool m_MixedAudienceChallenge;

		/// <summary>
		/// Gets or sets the adult age.
		/// </summary>
		/// <value>The adult age.</value>
		public int AdultAge
		{
			get { return m_AdultAge; }
			set { m_AdultAge = value; }
		}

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
		/// Gets or sets a value indicating whether this is a mixed audience challenge
		/// </summary>
		/// <value><c>true</c> if is mixed audience challenge; otherwise, <c>false</c>.</value>
		public bool MixedAudienceChallenge
		{
			get { return m_MixedAudienceChallenge; }
			set { m_MixedAudienceChallenge = value; }
		}

		/// <summary>
		/// Gets the max length of the input field
		/// </summary>
		/// <value>The length of the max input.</value>
		public override int MaxInputLength
		{
			get { return YEAR_STRING_LENGTH; }
		}

		/// <summary>
		/// Call to attempt to 
		/// </summary>
		/// <param name="value">User response.</param>
		/// <param name="responseCallback">Response callback.</param>
		public override void Attempt(string value, Action<eResponse> responseCallback)
		{
			// Minimum is 4 characters
			if (!string.IsNullOrEmpty(value) &&
				value.Length == YEAR_STRING_LENGTH)
			{
				base.Attempt(value, responseCallback);
			}
		}

		/// <summary>
		/// Resets the self.
		/// </summary>
		public override void Reset()
		{
			m_Title = GetLocalizedString(LocalizationKeys.TITLE);
		}

		/// <summary>
		/// Call to determine if we have a valid challenge response
		/// </summary>
		/// <param name="input">Input.</param>
		public override bool IsValidResponse(string input)
		{
			bool response = false;

			// Get the current date
			int currentDate = DateTime.Now.Year;
			int birthyear;
			if (!int.TryParse(input, out birthyear))
			{
				return false;
			}
			int userAge = currentDate - birthyear;

			// Differentiate if this is a mixed audience challenge or not
			if (m_MixedAudienceChallenge == true)
			{
				response = (userAge >= m_MinAge) && (userAge <= m_MaxAge);

				// Save off the birth year so we don't have to recall the challenge every time
				if (response)
				{
                    SaveManager.Instance.Save("BIRTHYEAR", birthyear);
					Landano.Advertisements.AdvertisementHelper.UpdateUnderageStatus();
				}
			}
			else
			{
				response = (userAge >= m_AdultAge) && (userAge <= m_MaxAge);
			}

			return response;
		}
	}
}
