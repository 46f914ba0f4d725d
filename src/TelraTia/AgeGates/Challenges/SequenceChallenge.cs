using System;
using System.Text;

namespace TelraTia.AgeGates.Challenges
{
	/// <summary>
	/// Age gate challenger that asks for the user to type a localized sequence of numerals
	/// </summary>
	public class SequenceChallenge : AgeGateChallenge
	{
		/// <summary>
		/// The localization keys.
		/// </summary>
		private static class LocalizationKeys
		{
			/// <summary>
			/// The title.
			/// </summary>
			public const string TITLE = "AGEGATE_NUMBERS";
			/// <summary>
			/// The written numeral format.
			/// </summary>
			public const string WRITTEN_NUMERAL_FORMAT = "AGEGATE_{0}";
		}

		/// <summary>
		/// The UniqueI d_ SEQUENC e_ NAME
		/// </summary>
		public const string NAME = "SEQUENCE";

		/// <summary>
		/// The length of the number sequence to ask the user for
		/// </summary>
		private int m_Length = 4;

		/// <summary>
		/// The m answer.
		/// </summary>
		private string m_Answer;

		/// <summary>
		/// Gets or sets the length of the sequence.
		/// </summary>
		/// <value>The length.</value>
		public int Length
		{
			get { return m_Length; }
			set { m_Length = value; }
		}

		/// <summary>
		/// Call to attempt to 
		/// </summary>
		/// <param name="value">User response.</param>
		/// <param name="responseCallback">Response callback.</param>
		public override void Attempt(string value, Action<eResponse> responseCallback)
		{
			if (!string.IsNullOrEmpty(m_Answer) &&
				!string.IsNullOrEmpty(value) &&
				value.Length == m_Answer.Length)
			{
				base.Attempt(value, responseCallback);
			}
		}

		/// <summary>
		/// Resets the self.
		/// </summary>
		public override void Reset()
		{
			m_Answer = CreateAnswer();
			m_Prompt = CreatePrompt(m_Answer);
			// Update the message
			m_Title = GetLocalizedString(LocalizationKeys.TITLE);
		}

		/// <summary>
		/// Call to determine if we have a valid challenge response
		/// </summary>
		/// <param name="input">Input.</param>
		public override bool IsValidResponse(string input)
		{
			return input == m_Answer;
		}

		/// <summary>
		/// Creates the answer.
		/// </summary>
		/// <returns>The answer.</returns>
		private string CreateAnswer()
		{
			// Create a string builder to contain our output
			StringBuilder stringBuilder = new StringBuilder();

			for (int index = 0; index < m_Length; ++index)
			{
				int nextNumeral = UnityEngine.Random.Range(0, 10);
				stringBuilder.AppendFormat("{0}", nextNumeral);
			}

			// Return the string value of the numerals
			return stringBuilder.ToString();
		}

		private string CreatePrompt(string answer)
		{
			string prompt = string.Empty;
			if (!string.IsNullOrEmpty(answer))
			{
				// Break out the answer so we can draw the associated numerals
				char[] nextNumeral = answer.ToCharArray();

				// Create a string builder to contain our output
				StringBuilder stringBuilder = new StringBuilder();

				for (int index = 0; index < nextNumeral.Length; ++index)
				{
					string key = string.Format(LocalizationKeys.WRITTEN_NUMERAL_FORMAT, nextNumeral[index]);
					string localize = AgeGateUtilities.GetLocalizedString(key);
					if (!string.IsNullOrEmpty(localize))
					{
						stringBuilder.AppendFormat("{0}, ", localize);
					}
				}

				prompt = stringBuilder.ToString();
				prompt = prompt.Trim(new char[] { ' ', ',' });
			}

			return prompt;
		}
	}
}
