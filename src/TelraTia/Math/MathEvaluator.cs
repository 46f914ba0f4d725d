/*
 * Evaluates the arithmetic text that ProgressionCalculator builds: numbers, + - * / and ^,
 * unary signs and parentheses, with the usual precedence (^ binds tightest, right to left).
 */
using System;
using System.Globalization;

namespace TelraTia.Math
{
	public static class MathEvaluator {

		public static float EvaluateEquation(string equation)
		{
			// Each parse step starts at position and leaves it just past what it consumed, so
			// after the top-level sum it must equal the text length; any leftover, such as the ")"
			// in "1+2)", is an error.
			int position = 0;
			// Only space characters are stripped, before parsing, so "1 2" reads as 12.
			string text = equation.Replace(" ", string.Empty);
			double result = ParseSum(text, ref position);
			if (position != text.Length)
			{
				throw new FormatException("Unexpected '" + text[position] + "' in equation \"" + equation + "\".");
			}
			return (float)result;
		}

		private static double ParseSum(string text, ref int position)
		{
			double value = ParseProduct(text, ref position);
			// The loop makes + and - left-associative: "8-3-2" is (8-3)-2 = 3.
			while (position < text.Length && (text[position] == '+' || text[position] == '-'))
			{
				char op = text[position++];
				double right = ParseProduct(text, ref position);
				value = (op == '+') ? value + right : value - right;
			}
			return value;
		}

		private static double ParseProduct(string text, ref int position)
		{
			double value = ParsePower(text, ref position);
			while (position < text.Length && (text[position] == '*' || text[position] == '/'))
			{
				char op = text[position++];
				double right = ParsePower(text, ref position);
				value = (op == '*') ? value * right : value / right;
			}
			return value;
		}

		private static double ParsePower(string text, ref int position)
		{
			double value = ParseUnary(text, ref position);
			if (position < text.Length && text[position] == '^')
			{
				position++;
				// Parsing the right side with ParsePower makes ^ right-associative, so "2^3^2" is
				// 2^9 = 512; a sign after ^ also parses, and "2^-1" gives 0.5.
				value = System.Math.Pow(value, ParsePower(text, ref position));
			}
			return value;
		}

		private static double ParseUnary(string text, ref int position)
		{
			if (position < text.Length && (text[position] == '-' || text[position] == '+'))
			{
				char sign = text[position++];
				double value = ParseUnary(text, ref position);
				return (sign == '-') ? -value : value;
			}
			if (position < text.Length && text[position] == '(')
			{
				position++;
				double value = ParseSum(text, ref position);
				if (position >= text.Length || text[position] != ')')
				{
					throw new FormatException("Missing ')' in equation \"" + text + "\".");
				}
				position++;
				return value;
			}
			int start = position;
			// A sign joins the number only right after E or e, so "1e-3" is one number while in
			// "2-3" the scan stops at the minus. Runs such as "1..2" go on to double.Parse, which
			// throws.
			while (position < text.Length && (char.IsDigit(text[position]) || text[position] == '.' || text[position] == 'E' || text[position] == 'e'
				|| ((text[position] == '-' || text[position] == '+') && position > start && (text[position - 1] == 'E' || text[position - 1] == 'e'))))
			{
				position++;
			}
			if (start == position)
			{
				throw new FormatException("A number is missing in equation \"" + text + "\".");
			}
			// The invariant culture makes "." the decimal point whatever the device's locale.
			return double.Parse(text.Substring(start, position - start), CultureInfo.InvariantCulture);
		}
	}
}
