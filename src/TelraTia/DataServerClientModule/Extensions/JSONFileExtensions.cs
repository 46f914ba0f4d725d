using System.Collections;
using UnityEngine;
using TelraTia.JsonUtilities;

namespace TelraTia.DataServerClientModule.Extensions
{
    public static class JSONFileExtensions
    {
        /// <summary>
        /// True when both files hold the same values (key order aside); a missing file equals nothing.
        /// </summary>
        public static bool IsEqualByValue(this JSONFile file, JSONFile other)
        {
            if (file == null || other == null)
            {
                return false;
            }
            return file.ToJson(true) == other.ToJson(true);
        }

        /// <summary>
        /// A new file with the same key and a deep copy of the values.
        /// </summary>
        public static JSONFile Clone(this JSONFile file)
        {
            JSONFile clone = ScriptableObject.CreateInstance<JSONFile>();
            clone.FileKey = file.FileKey;
            clone.Values = (LandanoJson.jsonDecode(LandanoJson.jsonEncode(file.Values)) as Hashtable) ?? new Hashtable();
            return clone;
        }
    }
}
