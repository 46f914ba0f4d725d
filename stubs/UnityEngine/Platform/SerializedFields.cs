// Stand-in for Unity's serialization rules (Unity engine, not available here): which fields of a type are
// serialized and how a JSON value fills them; shared by JsonUtility and the ScriptableObject assets of Resources.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Works out the serialized fields of each type once and caches them. It then fills an existing
    /// object from a JSON object one field at a time, recursing into arrays, lists and nested
    /// serializable classes. A nested class is read into the field's current value or into a new
    /// instance. A value that cannot be read leaves its field as it was.
    /// </summary>
    internal static class SerializedFields
    {
        private static readonly Dictionary<Type, List<FieldInfo>> s_Fields = new Dictionary<Type, List<FieldInfo>>();

        internal static List<FieldInfo> Of(Type type)
        {
            List<FieldInfo> fields;
            lock (s_Fields)
            {
                if (s_Fields.TryGetValue(type, out fields))
                {
                    return fields;
                }
            }
            fields = new List<FieldInfo>();
            Stack<Type> chain = new Stack<Type>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
            {
                if (typeof(Object).IsAssignableFrom(t) && t.Assembly == typeof(Object).Assembly)
                {
                    break;
                }
                chain.Push(t);
            }
            foreach (Type t in chain)
            {
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (IsSerialized(field))
                    {
                        fields.Add(field);
                    }
                }
            }
            if (fields.Count == 0 && type.IsValueType && IsEngineType(type))
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.NonPublic))
                {
                    if (!field.IsInitOnly && IsSerializableType(field.FieldType))
                    {
                        fields.Add(field);
                    }
                }
            }
            lock (s_Fields)
            {
                s_Fields[type] = fields;
            }
            return fields;
        }

        internal static void Fill(object target, JsonElement json)
        {
            if (json.ValueKind != JsonValueKind.Object)
            {
                return;
            }
            foreach (FieldInfo field in Of(target.GetType()))
            {
                JsonElement value;
                if (!TryGetProperty(json, field, out value))
                {
                    continue;
                }
                object current = field.GetValue(target);
                object result;
                if (TryRead(value, field.FieldType, current, out result))
                {
                    field.SetValue(target, result);
                }
            }
        }

        internal static object CreateInstance(Type type)
        {
            if (type.IsValueType)
            {
                return Activator.CreateInstance(type);
            }
            try
            {
                return Activator.CreateInstance(type, true);
            }
            catch (MissingMethodException)
            {
                return RuntimeHelpers.GetUninitializedObject(type);
            }
        }

        private static bool TryGetProperty(JsonElement json, FieldInfo field, out JsonElement value)
        {
            if (json.TryGetProperty(field.Name, out value))
            {
                return true;
            }
            if (!IsEngineType(field.DeclaringType))
            {
                return false;
            }
            string bare = Bare(field.Name);
            foreach (JsonProperty property in json.EnumerateObject())
            {
                if (string.Equals(Bare(property.Name), bare, StringComparison.OrdinalIgnoreCase))
                {
                    value = property.Value;
                    return true;
                }
            }
            return false;
        }

        private static string Bare(string name)
        {
            return name.StartsWith("m_", StringComparison.Ordinal) ? name.Substring(2) : name;
        }

        private static bool IsSerialized(FieldInfo field)
        {
            if (field.IsStatic || field.IsInitOnly || field.IsLiteral || field.IsDefined(typeof(NonSerializedAttribute), false))
            {
                return false;
            }
            if (!field.IsPublic && !field.IsDefined(typeof(SerializeField), true))
            {
                return false;
            }
            return IsSerializableType(field.FieldType);
        }

        private static bool IsSerializableType(Type type)
        {
            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type))
            {
                return true;
            }
            if (type.IsArray)
            {
                return type.GetArrayRank() == 1 && IsSerializableElement(type.GetElementType());
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                return IsSerializableElement(type.GetGenericArguments()[0]);
            }
            if (type.IsAbstract || type.IsInterface || typeof(Delegate).IsAssignableFrom(type) || type.IsPointer || IsSystemType(type))
            {
                return false;
            }
            return type.IsDefined(typeof(SerializableAttribute), false) || (type.IsValueType && IsEngineType(type));
        }

        private static bool IsSerializableElement(Type type)
        {
            return !type.IsArray && !(type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) && IsSerializableType(type);
        }

        private static bool IsSystemType(Type type)
        {
            return type.Namespace != null && (type.Namespace == "System" || type.Namespace.StartsWith("System.", StringComparison.Ordinal));
        }

        private static bool IsEngineType(Type type)
        {
            return type != null && type.Namespace != null && type.Namespace.StartsWith("UnityEngine", StringComparison.Ordinal);
        }

        private static bool TryRead(JsonElement json, Type type, object current, out object result)
        {
            result = null;
            try
            {
                if (json.ValueKind == JsonValueKind.Null)
                {
                    if (type.IsValueType)
                    {
                        return false;
                    }
                    return !IsPlainSerializableClass(type);
                }
                if (type == typeof(string))
                {
                    result = json.ValueKind == JsonValueKind.String ? json.GetString() : json.GetRawText();
                    return true;
                }
                if (type == typeof(bool))
                {
                    if (json.ValueKind == JsonValueKind.True || json.ValueKind == JsonValueKind.False)
                    {
                        result = json.GetBoolean();
                        return true;
                    }
                    if (json.ValueKind == JsonValueKind.Number)
                    {
                        result = json.GetDouble() != 0;
                        return true;
                    }
                    return false;
                }
                if (type.IsEnum)
                {
                    if (json.ValueKind == JsonValueKind.String)
                    {
                        string text = json.GetString();
                        long number;
                        if (long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out number))
                        {
                            result = Enum.ToObject(type, number);
                            return true;
                        }
                        object parsed;
                        if (Enum.TryParse(type, text, true, out parsed))
                        {
                            result = parsed;
                            return true;
                        }
                        return false;
                    }
                    if (json.ValueKind == JsonValueKind.Number)
                    {
                        result = Enum.ToObject(type, json.GetInt64());
                        return true;
                    }
                    return false;
                }
                if (type.IsPrimitive)
                {
                    return TryReadPrimitive(json, type, out result);
                }
                if (typeof(Object).IsAssignableFrom(type))
                {
                    if (json.ValueKind == JsonValueKind.String)
                    {
                        // Unity's JsonUtility stores an object reference as an instance ID; here a
                        // JSON string is taken as a Resources path and loaded, which may give a
                        // placeholder or null.
                        result = Resources.Load(json.GetString(), type);
                        return true;
                    }
                    return false;
                }
                if (type.IsArray)
                {
                    IList items;
                    if (!TryReadList(json, type.GetElementType(), out items))
                    {
                        return false;
                    }
                    Array array = Array.CreateInstance(type.GetElementType(), items.Count);
                    items.CopyTo(array, 0);
                    result = array;
                    return true;
                }
                if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
                {
                    IList items;
                    if (!TryReadList(json, type.GetGenericArguments()[0], out items))
                    {
                        return false;
                    }
                    result = items;
                    return true;
                }
                if (json.ValueKind == JsonValueKind.Object && IsSerializableType(type))
                {
                    // Unity stops serializing nested plain classes beyond a depth of ten; here
                    // nesting is followed as deep as the JSON goes.
                    object target = current ?? CreateInstance(type);
                    Fill(target, json);
                    result = target;
                    return true;
                }
            }
            catch (Exception exception) when (exception is FormatException || exception is InvalidOperationException || exception is OverflowException)
            {
                return false;
            }
            return false;
        }

        private static bool IsPlainSerializableClass(Type type)
        {
            return !type.IsArray && !typeof(Object).IsAssignableFrom(type) && type != typeof(string) && !(type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>));
        }

        private static bool TryReadList(JsonElement json, Type elementType, out IList items)
        {
            items = null;
            if (json.ValueKind != JsonValueKind.Array)
            {
                return false;
            }
            items = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(elementType));
            foreach (JsonElement element in json.EnumerateArray())
            {
                object value;
                if (!TryRead(element, elementType, null, out value))
                {
                    value = elementType.IsValueType ? Activator.CreateInstance(elementType) : null;
                }
                items.Add(value);
            }
            return true;
        }

        private static bool TryReadPrimitive(JsonElement json, Type type, out object result)
        {
            result = null;
            string text;
            if (json.ValueKind == JsonValueKind.Number)
            {
                text = json.GetRawText();
            }
            else if (json.ValueKind == JsonValueKind.String)
            {
                text = json.GetString();
            }
            else if (json.ValueKind == JsonValueKind.True || json.ValueKind == JsonValueKind.False)
            {
                text = json.GetBoolean() ? "1" : "0";
            }
            else
            {
                return false;
            }
            if (type == typeof(char))
            {
                int code;
                if (int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out code))
                {
                    result = (char)code;
                    return true;
                }
                if (text.Length == 1)
                {
                    result = text[0];
                    return true;
                }
                return false;
            }
            if (type == typeof(float) || type == typeof(double))
            {
                double number = double.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture);
                result = type == typeof(float) ? (object)(float)number : number;
                return true;
            }
            decimal whole = decimal.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture);
            result = Convert.ChangeType(decimal.Truncate(whole), type, CultureInfo.InvariantCulture);
            return true;
        }
    }
}
