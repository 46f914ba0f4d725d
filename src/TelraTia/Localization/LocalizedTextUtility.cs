using TelraTia.Localization.Constants;
using System;
using System.Collections.Generic;
using System.Text;

namespace TelraTia.Localization
{
    /// <summary>
    /// A static utility class for <see cref="Text"/> or <see cref="TextMesh"/> objects.
    /// </summary>
    public static class LocalizedTextUtility
    {
        /// <summary>
        /// Returns <paramref name="text"/> formatted to fit within a specific <paramref name="lineWidth"/>.
        /// </summary>
        /// <param name="text">The text to be formatted to fit within a specific <paramref name="lineWidth"/>.</param>
        /// <param name="lineWidth">The allowed line width in the object's units.</param>
        /// <param name="widthCalculator">A <see cref="Func{T, TResult}"/> that is invoked to determine the width in the object's units of a <see cref="string"/>.</param>
        /// <returns>The <paramref name="text"/> formatted to fit within a specific <paramref name="lineWidth"/>.</returns>
        public static string FormatMultiline( string text, float lineWidth, Func<string, float> widthCalculator )
        {
            string result = default(string);

            // Validate
            if ( text == null || widthCalculator == null )
            {
                throw new ArgumentNullException();
            }
            if ( lineWidth < 0.0f )
            {
                throw new ArgumentOutOfRangeException();
            }

            // Split
            IList<string> lines = SplitLines( text, lineWidth, widthCalculator );

            // Join
            result = JoinLines( lines );

            return result;
        }

        private static string JoinLines( IList<string> value )
        {
            string result = default( string );

            // Call assert
            if ( value == null )
            {
                throw new ArgumentNullException();
            }

            // Join lines from source into target
            StringBuilder sb = new StringBuilder();
            for ( int i = 0; i < value.Count; i++ )
            {
                sb.AppendFormat( "{0}\n", value[i] );
            }

            // Remove trailing new line
            if ( sb.Length > 1 )
            {
                --sb.Length;
            }

            // Set result
            result = sb.ToString();
            result = result.Trim();

            return result;
        }

        private static IList<string> SplitLines( string text, float lineWidth, Func<string, float> widthCalculator )
        {
            List<string> result = default( List<string> );

            // Call asserts
            if ( text == null || widthCalculator == null )
            {
                throw new ArgumentNullException();
            }
            if ( lineWidth < 0.0f )
            {
                throw new ArgumentOutOfRangeException();
            }

            // Create target
            result = new List<string>();

            // Split lines from source into target
            StringBuilder sb = new StringBuilder();
            float length = 0;
            string fakeSpace = "{0} ";
            string[] words = null;
            if ( text.Contains( LocalizationCharacters.ZERO_WIDTH_SPACE ) )
            {
                words = text.Split( LocalizationCharacters.ZERO_WIDTH_SPACE[0] );
                fakeSpace = fakeSpace.Trim();
            }
            else
            {
                words = text.Split( LocalizationCharacters.SPACE[0] );
            }
            
            if ( words != null )
            {
                for ( int i = 0; i < words.Length; i++ )
                {
                    string temp = words[i];
                    
                    // Determine the full sentence
                    // Remove all unnecesary empty spaces when it's a single line
                    temp = temp.Trim();

                    string word = string.Format( fakeSpace, temp );

                    // Calculate the total length
                    float wordLength = widthCalculator( word );
                    length += wordLength;
                    if ( length >= lineWidth )
                    {
                        // Append line to target
                        string line = sb.ToString();
                        if ( !string.IsNullOrEmpty( line ) )
                        {
                            result.Add( line );
                        }

                        // Begin new line
                        sb.Length = 0;

                        // Reset width
                        length = wordLength;
                    }

                    // Append word to line
                    sb.Append( word );
                }

                // Append final line to target
                if ( sb.Length > 0 )
                {
                    string line = sb.ToString();
                    if ( !string.IsNullOrEmpty( line ) )
                    {
                        result.Add( line );
                    }
                }

                // Remove unnecesary separators
                for ( int index = 0; index < result.Count; index++ )
                {
                    string line = result[index];
                    line = line.Trim();
                    result[index] = line;
                }
            }
            return result;
        }
    }
}
