/*
 * Shortcuts over LandanoJson for strings and Hashtables; the validity checks read the per-thread
 * decode flag right after their own decode.
 */
using System.Collections;

namespace TelraTia.JsonUtilities
{
    public static class LandanoJsonExtensions
    {
        public static Hashtable hashtableFromJson(this string json)
        {
            // Null both when decoding fails and when the top value is not an object, as with
            // "[1]".
            return LandanoJson.jsonDecode(json) as Hashtable;
        }

        public static ArrayList arrayListFromJson(this string json)
        {
            return LandanoJson.jsonDecode(json) as ArrayList;
        }

        public static string toJson(this Hashtable obj, bool sortKeys = false)
        {
            return LandanoJson.jsonEncode(obj, false, sortKeys);
        }

        public static bool isValidJson(this string json)
        {
            LandanoJson.jsonDecode(json);
            // The flag, not the result, decides: "null" is valid even though it decodes to null.
            return LandanoJson.lastDecodeSuccessful();
        }

        /// <summary>
        /// Returns the json indented for reading, or unchanged when it does not decode.
        /// </summary>
        public static string jsonFormat(this string json)
        {
            object value = LandanoJson.jsonDecode(json);
            if (!LandanoJson.lastDecodeSuccessful()) {
                return json;
            }
            // Numbers come back as doubles, so "1.0" is written as "1".
            return LandanoJson.jsonEncode(value, true, false);
        }
    }
}
