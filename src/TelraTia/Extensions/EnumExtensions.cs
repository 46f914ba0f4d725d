/*
 * String helpers that convert between upper-case underscore names and capitalised asset names.
 */
using UnityEngine;
using System;

namespace TelraTia.Extensions
{
	public static class EnumExtensions
	{
    /// <summary>
    /// Turns an enum into its textured asset name. Example: ENUM_LIKE_THIS > EnumLikeThis
    /// </summary>
    /// <param name="s">String or Enum like string</param>
    public static string EnumToAssetName(this string s)
    {
        string _defaultString = s; 
        string _formattedName = string.Empty;
        // Empty pieces from leading, trailing or doubled underscores are skipped, so "A__B"
        // becomes "AB".
        string[] _words = _defaultString.ToLower().Split('_');
        foreach(string _word in _words)
        {
        	if(_word.Length > 0)
        	{
	            _formattedName += System.Char.ToUpper(_word[0]);
	            if(_word.Length > 1) { _formattedName += _word.Substring(1); }
	        }
        }
        return _formattedName;
    }

    /// <summary>
    /// Turns an texture asset name into its enum name. Example: EnumLikeThis > ENUM_LIKE_THIS
    /// </summary>
    /// <param name="s">String or Asset like string</param>
    public static string AssetNameToEnum(this string s)
    {
        string _defaultString = s; 
        bool _isPrevLetter = false; 
        string _formattedName = string.Empty; 

        for (int i = 0; i < _defaultString.Length; i++)
        {
            // An underscore goes in only directly after a letter, and only before an upper-case
            // letter or a non-letter: "Level2B" gives LEVEL, then "_2", then B with no separator
            // because '2' is not a letter, so "LEVEL_2B". Consecutive capitals each get a
            // separator, so "ABC" gives "A_B_C".
            if (i > 0 && _isPrevLetter)
            {
                if (!System.Char.IsLetter(_defaultString[i]) || System.Char.IsUpper(_defaultString[i])) { _formattedName += "_" + _defaultString[i]; _isPrevLetter = System.Char.IsLetter(_defaultString[i]); continue; }
            }
            _formattedName += System.Char.ToUpper(_defaultString[i]);
            _isPrevLetter = System.Char.IsLetter(_defaultString[i]);
        }

        return _formattedName;
    }
	}
}
