using System.Text;

namespace TelraTia.Localization.Constants
{
    /// <summary>
    /// Characters related to Localization.
    /// Following table lists some useful space characters. 
	/// Source: https://en.wikipedia.org/wiki/Whitespace_character
    /// +--------+-------+----------+--------------------+--------------------+
    /// | Name   | Width | Breaking | Unicode code point | UTF-8 encoding     |
    /// +--------+-------+----------+--------------------+--------------------+
    /// | space			| Varies|     Yes |              U+0020 |               20  |
    /// | no-break space | Varies|      No |              U+00A0 |            C2 A0  |
    /// | Zero-width space|      0|     Yes |              U+200B |         E2 80 8B  |
    /// +------------------------+----------+--------------------+-------------------------------------------------+
    /// </summary>
    public static class LocalizationCharacters
    {
        public static readonly string NON_BREAKING_SPACE = Encoding.UTF8.GetString(new byte[] { 0xC2, 0xA0 });
        public static readonly string SPACE = Encoding.UTF8.GetString(new byte[] { 0x20 });
        public static readonly string SPACE_CONTROL	= Encoding.UTF8.GetString(new byte[] { 0xE2, 0x90, 0xA0 });
        public static readonly string ZERO_WIDTH_SPACE = Encoding.UTF8.GetString(new byte[] { 0xE2, 0x80, 0x8B });
    }
}
