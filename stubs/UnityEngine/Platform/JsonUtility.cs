// Stand-in for UnityEngine.JsonUtility (Unity engine, not available here): Unity's field rules (SerializedFields)
// over System.Text.Json's reader.
using System;
using System.Text.Json;

namespace UnityEngine
{
    public static class JsonUtility
    {
        public static T FromJson<T>(string json)
        {
            return (T)FromJson(json, typeof(T));
        }

        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrWhiteSpace(json))
            {
                return null;
            }
            if (type == null)
            {
                throw new ArgumentNullException("type");
            }
            if (typeof(Object).IsAssignableFrom(type))
            {
                throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
            }
            if (type.IsAbstract || type.IsInterface || type.IsPrimitive || type == typeof(string) || type.IsEnum)
            {
                throw new ArgumentException("Cannot deserialize JSON to type '" + type.Name + "'.");
            }
            JsonDocument document;
            try
            {
                document = JsonDocument.Parse(json, new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip });
            }
            catch (JsonException exception)
            {
                throw new ArgumentException("JSON parse error: " + exception.Message, exception);
            }
            using (document)
            {
                if (document.RootElement.ValueKind != JsonValueKind.Object)
                {
                    throw new ArgumentException("JSON must represent an object type.");
                }
                object result = SerializedFields.CreateInstance(type);
                SerializedFields.Fill(result, document.RootElement);
                return result;
            }
        }
    }
}
