/*
 * Recursive-descent JSON decoder with a matching encoder. Decoding walks one shared index through
 * the text. ParseValue looks at the next non-whitespace character and hands off to the object,
 * array, string, literal or number parser; each moves the index past what it read and returns
 * false on bad input. jsonDecode reports failure as null and records success in a per-thread flag
 * that lastDecodeSuccessful reads back. Encoding appends to one StringBuilder, picks a writer by
 * runtime type, and returns null if any value cannot be written.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Text;

namespace TelraTia.JsonUtilities
{
    /// <summary>
    /// JSON coder: objects decode to Hashtable, arrays to ArrayList, every number to double.
    /// A '\0' after the value ends the document (signed data appends "\0signature").
    /// </summary>
    public static class LandanoJson
    {
        private const string INDENT = "\t";

        /// <summary>
        /// Kept per thread, so a decode on one thread cannot change the result another thread
        /// reads; read it right after jsonDecode on the same thread.
        /// </summary>
        [ThreadStatic]
        private static bool m_LastDecodeSuccessful;

        #region Decode

        public static object jsonDecode(string json)
        {
            // Cleared first, so every early return below reports failure.
            m_LastDecodeSuccessful = false;
            if (json == null) {
                return null;
            }

            int index = 0;
            object value;
            if (!ParseValue(json, ref index, out value)) {
                return null;
            }

            SkipWhitespace(json, ref index);
            // Only whitespace or a '\0' may follow the value: "{}\0sig" decodes to an empty table,
            // while "{} x" fails.
            if (index < json.Length && json[index] != '\0') {
                return null;
            }

            m_LastDecodeSuccessful = true;
            return value;
        }

        public static bool lastDecodeSuccessful()
        {
            return m_LastDecodeSuccessful;
        }

        private static bool ParseValue(string json, ref int index, out object value)
        {
            value = null;
            SkipWhitespace(json, ref index);
            if (index >= json.Length) {
                return false;
            }

            char c = json[index];
            // Anything that does not start an object, array, string or literal is tried as a
            // number, which fails when no number character follows.
            switch (c) {
                case '{':
                    return ParseObject(json, ref index, out value);
                case '[':
                    return ParseArray(json, ref index, out value);
                case '"':
                    string text;
                    bool parsed = ParseString(json, ref index, out text);
                    value = text;
                    return parsed;
                case 't':
                    // The value is set before the word is checked; on a mismatch the false return
                    // makes callers drop it.
                    value = true;
                    return ParseWord(json, ref index, "true");
                case 'f':
                    value = false;
                    return ParseWord(json, ref index, "false");
                case 'n':
                    // Leaves value null, which is why jsonDecode needs the flag to tell "null"
                    // apart from failure.
                    return ParseWord(json, ref index, "null");
                default:
                    return ParseNumber(json, ref index, out value);
            }
        }

        private static bool ParseObject(string json, ref int index, out object value)
        {
            Hashtable table = new Hashtable();
            // Assigned first so the out parameter is set on every path.
            value = table;
            // Steps past the '{' that ParseValue saw.
            index++;

            SkipWhitespace(json, ref index);
            if (index < json.Length && json[index] == '}') {
                index++;
                return true;
            }

            while (index < json.Length) {
                SkipWhitespace(json, ref index);
                string key;
                // Keys must be quoted strings, so a trailing comma as in {"a":1,} fails here on
                // the '}'.
                if (index >= json.Length || json[index] != '"' || !ParseString(json, ref index, out key)) {
                    return false;
                }

                SkipWhitespace(json, ref index);
                if (index >= json.Length || json[index] != ':') {
                    return false;
                }
                index++;

                object entry;
                if (!ParseValue(json, ref index, out entry)) {
                    return false;
                }
                // A repeated key overwrites the earlier value.
                table[key] = entry;

                SkipWhitespace(json, ref index);
                if (index >= json.Length) {
                    return false;
                }
                if (json[index] == '}') {
                    index++;
                    return true;
                }
                if (json[index] != ',') {
                    return false;
                }
                index++;
            }
            // Input ended before a closing brace.
            return false;
        }

        private static bool ParseArray(string json, ref int index, out object value)
        {
            ArrayList list = new ArrayList();
            value = list;
            index++;

            SkipWhitespace(json, ref index);
            if (index < json.Length && json[index] == ']') {
                index++;
                return true;
            }

            while (index < json.Length) {
                object entry;
                // A trailing comma as in [1,] fails here, since the ']' is handed to ParseNumber.
                if (!ParseValue(json, ref index, out entry)) {
                    return false;
                }
                list.Add(entry);

                SkipWhitespace(json, ref index);
                if (index >= json.Length) {
                    return false;
                }
                if (json[index] == ']') {
                    index++;
                    return true;
                }
                if (json[index] != ',') {
                    return false;
                }
                index++;
            }
            return false;
        }

        private static bool ParseString(string json, ref int index, out string value)
        {
            value = null;
            StringBuilder builder = new StringBuilder();
            // Entered on the opening quote; on success the index ends just past the closing quote.
            index++;

            while (index < json.Length) {
                char c = json[index++];
                if (c == '"') {
                    value = builder.ToString();
                    return true;
                }
                if (c != '\\') {
                    builder.Append(c);
                    continue;
                }
                // A backslash as the last character leaves an unfinished escape.
                if (index >= json.Length) {
                    return false;
                }

                char escaped = json[index++];
                switch (escaped) {
                    case '"': builder.Append('"'); break;
                    case '\\': builder.Append('\\'); break;
                    case '/': builder.Append('/'); break;
                    case 'b': builder.Append('\b'); break;
                    case 'f': builder.Append('\f'); break;
                    case 'n': builder.Append('\n'); break;
                    case 'r': builder.Append('\r'); break;
                    case 't': builder.Append('\t'); break;
                    case 'u':
                        int code;
                        if (index + 4 > json.Length || !int.TryParse(json.Substring(index, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out code)) {
                            return false;
                        }
                        builder.Append((char)code);
                        index += 4;
                        break;
                    // Any other escape letter fails the whole decode.
                    default:
                        return false;
                }
            }
            // No closing quote before the end.
            return false;
        }

        private static bool ParseNumber(string json, ref int index, out object value)
        {
            value = null;
            int start = index;
            // Greedily takes number characters, then lets double.TryParse judge them: "12.5e3"
            // gives 12500.0, while "1-2" is taken whole and fails.
            while (index < json.Length && "+-0123456789.eE".IndexOf(json[index]) >= 0) {
                index++;
            }

            double number;
            if (index == start || !double.TryParse(json.Substring(start, index - start), NumberStyles.Float, CultureInfo.InvariantCulture, out number)) {
                return false;
            }
            // Integers are doubles too: "3" decodes to 3.0.
            value = number;
            return true;
        }

        private static bool ParseWord(string json, ref int index, string word)
        {
            // Ordinal compare of the next word.Length characters; input too short to hold the word
            // does not match. Text after it, as in [truex], is left for the caller, which fails on
            // the 'x'.
            if (string.CompareOrdinal(json, index, word, 0, word.Length) != 0) {
                return false;
            }
            index += word.Length;
            return true;
        }

        private static void SkipWhitespace(string json, ref int index)
        {
            // Uses char.IsWhiteSpace, so any Unicode space character is skipped.
            while (index < json.Length && char.IsWhiteSpace(json[index])) {
                index++;
            }
        }

        #endregion

        #region Encode

        /// <summary>
        /// pretty adds newlines with one tab per level, and sort writes object keys in ordinal
        /// order; a value of an unsupported type makes the whole call return null.
        /// </summary>
        public static string jsonEncode(object json, bool pretty = false, bool sort = false)
        {
            StringBuilder builder = new StringBuilder();
            if (!EncodeValue(json, builder, pretty, sort, 0)) {
                return null;
            }
            return builder.ToString();
        }

        private static bool EncodeValue(object value, StringBuilder builder, bool pretty, bool sort, int depth)
        {
            if (value == null) {
                builder.Append("null");
            } else if (value is string || value is char || value is Enum) {
                EncodeString(value.ToString(), builder);
            } else if (value is bool) {
                builder.Append((bool)value ? "true" : "false");
            } else if (value is IDictionary) {
                return EncodeObject((IDictionary)value, builder, pretty, sort, depth);
            } else if (value is IEnumerable) {
                return EncodeArray((IEnumerable)value, builder, pretty, sort, depth);
            } else if (value is float) {
                // The "R" format keeps enough digits for the value to read back the same.
                builder.Append(((float)value).ToString("R", CultureInfo.InvariantCulture));
            } else if (value is double) {
                builder.Append(((double)value).ToString("R", CultureInfo.InvariantCulture));
            } else if (value is IConvertible && IsNumber(value)) {
                builder.Append(Convert.ToString(value, CultureInfo.InvariantCulture));
            } else {
                // Any other type, such as a plain class instance, stops the encode.
                return false;
            }
            return true;
        }

        private static bool IsNumber(object value)
        {
            switch (Type.GetTypeCode(value.GetType())) {
                case TypeCode.SByte: case TypeCode.Byte: case TypeCode.Int16: case TypeCode.UInt16:
                case TypeCode.Int32: case TypeCode.UInt32: case TypeCode.Int64: case TypeCode.UInt64:
                case TypeCode.Decimal:
                    return true;
                default:
                    return false;
            }
        }

        private static bool EncodeObject(IDictionary table, StringBuilder builder, bool pretty, bool sort, int depth)
        {
            // Keys are copied so sorting never reorders the dictionary itself; each key is written
            // through ToString.
            ArrayList keys = new ArrayList(table.Keys);
            if (sort) {
                keys.Sort(StringComparer.Ordinal);
            }

            builder.Append('{');
            for (int i = 0; i < keys.Count; i++) {
                if (i > 0) {
                    builder.Append(',');
                }
                // Pretty example at depth 0: {"a":1} is written as {\n\t"a": 1\n}.
                NewLine(builder, pretty, depth + 1);
                EncodeString(keys[i].ToString(), builder);
                builder.Append(pretty ? ": " : ":");
                if (!EncodeValue(table[keys[i]], builder, pretty, sort, depth + 1)) {
                    return false;
                }
            }
            // An empty object stays "{}" even when pretty.
            if (keys.Count > 0) {
                NewLine(builder, pretty, depth);
            }
            builder.Append('}');
            return true;
        }

        private static bool EncodeArray(IEnumerable list, StringBuilder builder, bool pretty, bool sort, int depth)
        {
            // first tracks both whether a comma is needed and whether anything was written, so an
            // empty list stays "[]"; pretty [1,2] becomes [\n\t1,\n\t2\n].
            bool first = true;
            builder.Append('[');
            foreach (object entry in list) {
                if (!first) {
                    builder.Append(',');
                }
                NewLine(builder, pretty, depth + 1);
                if (!EncodeValue(entry, builder, pretty, sort, depth + 1)) {
                    return false;
                }
                first = false;
            }
            if (!first) {
                NewLine(builder, pretty, depth);
            }
            builder.Append(']');
            return true;
        }

        private static void EncodeString(string text, StringBuilder builder)
        {
            builder.Append('"');
            foreach (char c in text) {
                switch (c) {
                    case '"': builder.Append("\\\""); break;
                    case '\\': builder.Append("\\\\"); break;
                    case '\b': builder.Append("\\b"); break;
                    case '\f': builder.Append("\\f"); break;
                    case '\n': builder.Append("\\n"); break;
                    case '\r': builder.Append("\\r"); break;
                    case '\t': builder.Append("\\t"); break;
                    default:
                        if (c < ' ') {
                            builder.Append("\\u").Append(((int)c).ToString("x4"));
                        } else {
                            builder.Append(c);
                        }
                        break;
                }
            }
            builder.Append('"');
        }

        private static void NewLine(StringBuilder builder, bool pretty, int depth)
        {
            // In compact mode nothing is written here, so the output has no added whitespace.
            if (pretty) {
                builder.Append('\n');
                for (int i = 0; i < depth; i++) {
                    builder.Append(INDENT);
                }
            }
        }

        #endregion
    }
}
