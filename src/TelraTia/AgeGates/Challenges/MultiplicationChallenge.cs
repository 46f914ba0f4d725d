using System;

using UnityEngine;

namespace TelraTia.AgeGates.Challenges
{
	/// <summary>
	/// Age gate challenger that asks the user to multiply 2 integers together.  
	/// The integers use localized numerals. 
	/// </summary>
	public class MultiplicationChallenge : AgeGateChallenge
	{
		/// <summary>
		/// The localization keys.
		/// </summary>
		private static class LocalizationKeys
		{
			/// <summary>
			/// The title.
			/// </summary>
			public const string TITLE = "AGEGATE_MULTIPLICATION";
		}

		/// <summary>
		/// The UniqueI d_ MULTIPLICATIO n_ NAME.
		/// </summary>
		public const string NAME = "MULTIPLICATION";

		/// <summary>
		/// The PAR t1_.
		/// </summary>
		private static readonly int[] EQUATION_PART1 = new int[] { 2, 3, 4, 6, 7, 8, 9 };
		/// <summary>
		/// The PAR t2_.
		/// </summary>
		private static readonly int[] EQUATION_PART2 = new int[] { 2, 10 };

		/// <summary>
		/// The MA x_ GENERATIO n_ LOOP.
		/// </summary>
		private const int MAX_GENERATION_LOOP = 200;

		/// <summary>
		/// The m answer.
		/// </summary>
		private string m_Answer;

		/// <summary>
		/// Attempt to the specified value as a response
		/// </summary>
		/// <param name="value">Value.</param>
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
		/// Reset the challenge for a new run
		/// </summary>
		public override void Reset()
		{
			string localizedEquation = string.Empty;

			// Get two random numbers for the equation and keep the answer
			int multiplier1 = 0;
			int multiplier2 = 0;

			int count = 0;

			do
			{
				// Get a random integer from each list.
				// Max is exclusive
				multiplier1 = EQUATION_PART1[UnityEngine.Random.Range(0, EQUATION_PART1.Length)];
				multiplier2 = EQUATION_PART2[UnityEngine.Random.Range(0, EQUATION_PART2.Length)];

				// Keep the non-localized answer
				localizedEquation = (multiplier1 * multiplier2).ToString();

				count++;
			} // try to get a different equation result from our last attempt so we have better variability
            while (localizedEquation.Equals(m_Answer) && (count < MAX_GENERATION_LOOP));

			// Randomize equation order
			if (UnityEngine.Random.Range(0, 2) == 0)
			{
				int temp = multiplier1;
				multiplier1 = multiplier2;
				multiplier2 = temp;
			}

			// Keep the non - localized answer
            m_Answer = localizedEquation;

			// Show the equation
			m_Prompt = string.Format("{0} x {1} = ?", multiplier1, multiplier2);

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
	}
}
