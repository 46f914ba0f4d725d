using System;
using UnityEngine;

namespace TelraTia.AgeGates.Challenges
{
	/// <summary>
	/// Base Age Gated challenge class
	/// </summary>
	public abstract class AgeGateChallenge
	{
		/// <summary>
		/// The response to a challenge attempt.
		/// </summary>
		public enum eResponse
		{
			/// <summary>
			/// The response was any empty one
			/// </summary>
			NONE,

			/// <summary>
			/// The response was incorrect and the user has
			/// exhausted all of their attempts
			/// </summary>
			FAIL,

			/// <summary>
			/// The response was correct.  The user may have to get 
			/// the response correct multiple times
			/// </summary>
			SUCCESS,

			/// <summary>
			/// The response was incorrect but the user has attempts left
			/// </summary>
			RETRY
		}

		/// <summary>
		/// DEBU g_ TAG
		/// </summary>
		private const string DEBUG_TAG = "AgeGate";

		/// <summary>
		/// The DEFAUL t_ MI n_ AGE.
		/// </summary>
		public const int DEFAULT_MIN_AGE = 0;
		/// <summary>
		/// The DEFAUL t_ MA x_ AGE.
		/// </summary>
		public const int DEFAULT_MAX_AGE = 114;

		/// <summary>
		/// Call to attempt to 
		/// </summary>
		/// <param name="value">User response.</param>
		/// <param name="responseCallback">Response callback.</param>
		public virtual void Attempt(string value, Action<eResponse> responseCallback)
		{
			eResponse response = eResponse.NONE;
			if (IsValidResponse(value))
			{
				response = eResponse.SUCCESS;
			}
			else
			{
				m_AttemptsCount++;
				if (m_AttemptsCount >= MaxRetryCount)
				{
					response = eResponse.FAIL;
				}
				else
				{
					response = eResponse.RETRY;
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
		/// Resets the self.
		/// </summary>
		public abstract void Reset();

		/// <summary>
		/// Call to determine if we have a valid challenge response
		/// </summary>
		/// <param name="input">Input.</param>
		public abstract bool IsValidResponse(string input);

		/// <summary>
		/// The attempts count.
		/// </summary>
		protected int m_AttemptsCount;

		/// <summary>
		/// The index of the m challenge prompt.
		/// </summary>
		protected string m_Prompt;

		/// <summary>
		/// The index of the m challenge title.
		/// </summary>
		protected string m_Title;

		/// <summary>
		/// The m max retry count.
		/// </summary>
		protected int m_MaxRetryCount = 2;

		/// <summary>
		/// Initializes a new instance of the <see cref="AgeGates.Challenges.AgeGateChallenge"/> class.
		/// </summary>
		public AgeGateChallenge()
		{
			Reset();
		}

		/// <summary>
		/// Gets or sets the attempts count.
		/// </summary>
		/// <value>The attempts count.</value>
		public int AttemptsCount
		{
			get { return m_AttemptsCount; }
			set { m_AttemptsCount = value; }
		}

		/// <summary>
		/// Gets or sets the max retry count.
		/// </summary>
		/// <value>The retry count.</value>
		public virtual int MaxRetryCount
		{
			get { return m_MaxRetryCount; }
			set { m_MaxRetryCount = value; }
		}

		/// <summary>
		/// Gets a value indicating whether this instance enable reset button.
		/// </summary>
		/// <value><c>true</c> if enable reset button; otherwise, <c>false</c>.</value>
		public virtual bool EnableResetInputButton { get { return false; } }

		/// <summary>
		/// Gets a value indicating whether this instance enable OK button.
		/// </summary>
		/// <value><c>true</c> if enable OK button; otherwise, <c>false</c>.</value>
		public virtual bool EnableOkButton { get { return false; } }

		/// <summary>
		/// Gets a value indicating whether this instance attempt on button press.
		/// </summary>
		/// <value><c>true</c> if attempt on button press; otherwise, <c>false</c>.</value>
		public virtual bool ChallengeOnButtonPress { get { return true; } }

		/// <summary>
		/// Gets the max length of the input field
		/// </summary>
		/// <value>The length of the max input.</value>
		public virtual int MaxInputLength { get { return -1; } }

		/// <summary>
		/// Gets the prompt for the challenge.  This should get what to ask 
		/// the user
		/// </summary>
		/// <value>The prompt.</value>
		public string Prompt { get { return m_Prompt; } }

		/// <summary>
		/// Gets the title for the challenge.  This should get the challenge type
		/// so why the user will know what to do
		/// </summary>
		/// <value>The title.</value>
		public string Title { get { return m_Title; } }

		/// <summary>
		/// Gets the localized string.
		/// </summary>
		/// <returns>The localized string.</returns>
		/// <param name="key">Key.</param>
		protected static string GetLocalizedString(string key)
		{
			string localizedString = string.Empty;
			if (LocalizationManager.IsInstanceNull == false &&
				string.IsNullOrEmpty(key) == false)
			{
				localizedString = LocalizationManager.Instance.GetLocalizedString(key);
			}
			return localizedString;
		}
	}
}
