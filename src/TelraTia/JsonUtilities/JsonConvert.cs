using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace TelraTia.JsonUtilities
{
    public static class JsonConvert
    {
        /// <summary>
        /// Maps the path of every non-null leaf value ("a.b", "list[0].c", as JToken.SelectToken reads it) to its value.
        /// </summary>
        public static Dictionary<string, object> FlattenJson(string json)
        {
            Dictionary<string, object> values = new Dictionary<string, object>();
            if (!string.IsNullOrEmpty(json)) {
                JToken root = JToken.Parse(json);
                IEnumerable<JToken> tokens = (root is JContainer) ? ((JContainer)root).DescendantsAndSelf() : new JToken[] { root };
                foreach (JToken token in tokens) {
                    JValue leaf = token as JValue;
                    if (leaf != null && leaf.Value != null) {
                        values[leaf.Path] = leaf.Value;
                    }
                }
            }
            return values;
        }
    }
}
