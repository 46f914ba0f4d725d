using System;
using System.Collections.Generic;
using System.Text;
using TelraTia.AgeGates.UI;

namespace TelraTia.AgeGates.Challenges
{
	/// <summary>
	/// Age gate challenge that names a sequence of shapes which the user taps, in order, on the
	/// shape keypad of the age gate's screen. Shape i of the keypad types "i".
	/// </summary>
	public class ShapeChallenge : AgeGateChallenge
	{
		/// <summary>
		/// The localization keys.
		/// </summary>
		private static class LocalizationKeys
		{
			public const string TITLE = "AGEGATE_SHAPES";
			public const string SHAPE_NAME_FORMAT = "AGEGATE_SHAPE_{0}";
		}

		/// <summary>
		/// The name of the challenge.
		/// </summary>
		public const string NAME = "SHAPE";

		/// <summary>
		/// The shapes asked for when the screen names none.
		/// </summary>
		private static readonly string[] DEFAULT_SHAPE_NAMES = new string[] { "CIRCLE", "SQUARE", "TRIANGLE", "STAR" };

		/// <summary>
		/// The screen holding the shape keypad.
		/// </summary>
		private AgeGateViewUI m_UI;

		/// <summary>
		/// The number of shapes to tap.
		/// </summary>
		private int m_Length = 3;

		/// <summary>
		/// The indices of the shapes to tap, as typed by the keypad.
		/// </summary>
		private string m_Answer;

		public ShapeChallenge(AgeGateViewUI ui)
		{
			m_UI = ui;
			// The base constructor ran Reset before the screen was known.
			Reset();
		}

		public int Length
		{
			get { return m_Length; }
			set { m_Length = value; }
		}

		public override void Attempt(string value, Action<eResponse> responseCallback)
		{
			if (!string.IsNullOrEmpty(m_Answer) &&
				!string.IsNullOrEmpty(value) &&
				value.Length == m_Answer.Length)
			{
				base.Attempt(value, responseCallback);
			}
		}

		public override void Reset()
		{
			IList<string> shapes = GetShapeNames();

			if (m_UI != null)
			{
				m_UI.SetShapeKeypadActive(true);
			}

			StringBuilder answer = new StringBuilder();
			StringBuilder prompt = new StringBuilder();

			for (int index = 0; index < m_Length; ++index)
			{
				int shape = UnityEngine.Random.Range(0, shapes.Count);
				answer.Append(shape);

				if (prompt.Length > 0)
				{
					prompt.Append(", ");
				}
				prompt.Append(GetShapeName(shapes[shape]));
			}

			m_Answer = answer.ToString();
			m_Prompt = prompt.ToString();
			m_Title = GetLocalizedString(LocalizationKeys.TITLE);
		}

		public override bool IsValidResponse(string input)
		{
			return input == m_Answer;
		}

		private IList<string> GetShapeNames()
		{
			IList<string> names = DEFAULT_SHAPE_NAMES;

			if (m_UI != null && m_UI.ShapeNames != null && m_UI.ShapeNames.Count > 0)
			{
				names = m_UI.ShapeNames;
			}

			return names;
		}

		private static string GetShapeName(string shape)
		{
			string key = string.Format(LocalizationKeys.SHAPE_NAME_FORMAT, shape);
			string name = AgeGateUtilities.GetLocalizedString(key);

			if (string.IsNullOrEmpty(name) || name == key)
			{
				name = shape.ToLowerInvariant();
			}

			return name;
		}
	}
}
