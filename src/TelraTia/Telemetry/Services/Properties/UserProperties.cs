/*
 * Holds two sets of user properties: static keys with fixed strings, and dynamic keys mapped to
 * functions that are run on read. The Set overload chosen by the argument type decides which set a
 * key goes into. Get checks the static set first. KeyValuePairs evaluates every dynamic function
 * and then overlays the static values, so on a shared key the static value wins in both paths.
 * Null values become the text "null". LoadDefaults replaces both sets with the entries from
 * DefaultDynamicUserProperties and DefaultStaticUserProperties.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace TelraTia.Telemetry.Services.Properties
{
    public class UserProperties
    {
        /// <summary>
        /// Stored or returned in place of null values, so consumers of KeyValuePairs always get a
        /// string.
        /// </summary>
        private const string NULL_VALUE = "null";

        private IDictionary<string, Func<string>> m_DynamicProperties = new Dictionary<string, Func<string>>();
        private IDictionary<string, string> m_StaticProperties = new Dictionary<string, string>();

        /// <summary>
        /// Each access builds a new dictionary and invokes every dynamic evaluator.
        /// </summary>
        public IDictionary<string, string> KeyValuePairs
        {
            get { return GetUserProperties(); }
        }

        /// <summary>
        /// The doubled braces in the format print literal braces, giving for example:
        /// UserProperties {m_Properties="a: 'x', b: 'y'"}.
        /// </summary>
        public override string ToString()
        {
            Type type = GetType();
            var properties = ToString(KeyValuePairs);

            var stringValue = string.Format("{0} {{m_Properties=\"{1}\"}}", type.Name, properties);

            return stringValue;
        }

        public void ClearAll()
        {
            ClearDynamic();
            ClearStatic();
        }

        public void ClearDynamic()
        {
            if (m_DynamicProperties != null)
            {
                m_DynamicProperties.Clear();
            }
        }

        public void ClearStatic()
        {
            if (m_StaticProperties != null)
            {
                m_StaticProperties.Clear();
            }
        }

        /// <summary>
        /// Replaces rather than merges: custom entries in either set are lost. Clearing first keeps
        /// Add from throwing on keys that already exist.
        /// </summary>
        public void LoadDefaults()
        {
            if (m_DynamicProperties != null)
            {
                m_DynamicProperties.Clear();

                foreach (KeyValuePair<string, Func<string>> keyValuePair in DefaultDynamicUserProperties.KeyValuePairs)
                {
                    m_DynamicProperties.Add(keyValuePair);
                }
            }

            if (m_StaticProperties != null)
            {
                m_StaticProperties.Clear();

                foreach (KeyValuePair<string, string> keyValuePair in DefaultStaticUserProperties.KeyValuePairs)
                {
                    m_StaticProperties.Add(keyValuePair);
                }
            }
        }

        /// <summary>
        /// Removes the key from both sets; a null, empty or unknown key does nothing.
        /// </summary>
        public void Remove(string key)
        {
            if (!string.IsNullOrEmpty(key))
            {
                if (m_DynamicProperties != null && m_DynamicProperties.ContainsKey(key))
                {
                    m_DynamicProperties.Remove(key);
                }

                if (m_StaticProperties != null && m_StaticProperties.ContainsKey(key))
                {
                    m_StaticProperties.Remove(key);
                }
            }
        }

        /// <summary>
        /// The static set is checked first, so for a key in both sets the evaluator is never run.
        /// The result is null for a null or empty key, an unknown key, or a null evaluator.
        /// </summary>
        public string Get(string key)
        {
            string property = null;

            if (!string.IsNullOrEmpty(key))
            {
                if (m_StaticProperties != null && m_StaticProperties.ContainsKey(key))
                {
                    property = m_StaticProperties[key];
                }
                else if (m_DynamicProperties != null && m_DynamicProperties.ContainsKey(key))
                {
                    var evaluator = m_DynamicProperties[key];
                    if (evaluator != null)
                    {
                        property = evaluator();
                    }
                }
            }

            return property;
        }

        public void Set(string key, Func<string> value)
        {
            if (m_DynamicProperties != null)
            {
                if (!string.IsNullOrEmpty(key))
                {
                    // A null Func is replaced by the GetNullString method group, so reading this
                    // key yields "null"; an existing key in the dynamic set is overwritten.
                    m_DynamicProperties[key] = value == null ? GetNullString : value;
                }
            }
        }

        public void Set(string key, string value)
        {
            if (m_StaticProperties != null)
            {
                if (!string.IsNullOrEmpty(key))
                {
                    // A null value is stored as "null"; the key is written only to the static set,
                    // and since Get reads that set first, this value takes precedence over a
                    // dynamic entry with the same key.
                    m_StaticProperties[key] = value == null ? GetNullString() : value;
                }
            }
        }

        private static string GetNullString()
        {
            return NULL_VALUE;
        }

        /// <summary>
        /// Tracing {a:"x", b:"y"}: the builder gives "a: 'x', b: 'y', ", and Trim removes the
        /// trailing ", " to give "a: 'x', b: 'y'". An empty dictionary gives "". Trim also strips
        /// commas and spaces at the start.
        /// </summary>
        private static string ToString(IDictionary<string, string> properties)
        {
            StringBuilder stringBuilder = new StringBuilder();

            foreach (KeyValuePair<string, string> keyValuePair in properties)
            {
                stringBuilder.AppendFormat("{0}: '{1}', ", keyValuePair.Key, keyValuePair.Value);
            }

            // remove any trailing comma
            string output = stringBuilder.ToString();
            output = output.Trim(',', ' ');

            return output;
        }

        /// <summary>
        /// Empty keys are skipped and a null evaluator yields "null"; an exception thrown by an
        /// evaluator propagates out of KeyValuePairs.
        /// </summary>
        private Dictionary<string, string> EvaluateDynamicUserProperties()
        {
            Dictionary<string, string> userProperties = new Dictionary<string, string>();

            foreach (KeyValuePair<string, Func<string>> userProperty in m_DynamicProperties)
            {
                var key = userProperty.Key;
                var evaluator = userProperty.Value;

                if (!string.IsNullOrEmpty(key))
                {
                    userProperties[key] = evaluator == null ? GetNullString() : evaluator();
                }
            }

            return userProperties;
        }

        /// <summary>
        /// The static entries are written after the dynamic results, so a static value replaces a
        /// dynamic one under the same key.
        /// </summary>
        private Dictionary<string, string> GetUserProperties()
        {
            Dictionary<string, string> userProperties = EvaluateDynamicUserProperties();

            if (m_StaticProperties != null)
            {
                foreach (KeyValuePair<string, string> userProperty in m_StaticProperties)
                {
                    var key = userProperty.Key;
                    var value = userProperty.Value;

                    if (!string.IsNullOrEmpty(key))
                    {
                        userProperties[key] = value;
                    }
                }
            }

            return userProperties;
        }
    }
}
