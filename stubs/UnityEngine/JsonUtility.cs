// Stand-in for the Unity engine (UnityEngine): JsonUtility. As Unity's serializer, it reads and
// writes the public and [SerializeField] fields of [Serializable] types (no properties, no
// dictionaries), enums as numbers, a null string as "" and a null nested object as its defaults.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public static class JsonUtility
    {
        public static string ToJson(object obj) => ToJson(obj, false);

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            var sb = new StringBuilder();
            WriteObject(sb, obj, prettyPrint, 0);
            return sb.ToString();
        }

        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));

        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return null;
            JsonElement root = Parse(json);
            // Creates an instance of any type it is given, including UnityEngine.Object types.
            // Unity's FromJson instead throws an ArgumentException for MonoBehaviour and
            // ScriptableObject types, which must be filled with FromJsonOverwrite.
            object target = Activator.CreateInstance(type, true);
            Fill(target, root);
            return target;
        }

        static JsonElement Parse(string json)
        {
            JsonElement root;
            try
            {
                using (var doc = JsonDocument.Parse(json, new JsonDocumentOptions { AllowTrailingCommas = true }))
                    root = doc.RootElement.Clone();
            }
            catch (JsonException e)
            {
                throw new ArgumentException("JSON parse error: " + e.Message);
            }
            if (root.ValueKind != JsonValueKind.Object) throw new ArgumentException("JSON must represent an object type.");
            return root;
        }

        /// <summary>The fields Unity serializes, base class first.</summary>
        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            var chain = new List<Type>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(ValueType); t = t.BaseType) chain.Insert(0, t);
            foreach (Type t in chain)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsInitOnly && !f.IsNotSerialized && Serializable(f.FieldType))
                        yield return f;
        }

        static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t == typeof(string) || t.IsEnum || t == typeof(decimal)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            if (typeof(Object).IsAssignableFrom(t) || typeof(Delegate).IsAssignableFrom(t)) return false;
            return t.Namespace == "UnityEngine" || t.IsDefined(typeof(SerializableAttribute), false);
        }

        static void Fill(object target, JsonElement json)
        {
            foreach (FieldInfo f in SerializedFields(target.GetType()))
                if (json.TryGetProperty(f.Name, out JsonElement value) && TryRead(value, f.FieldType, f.GetValue(target), out object read))
                    f.SetValue(target, read);
        }

        static bool TryRead(JsonElement value, Type type, object current, out object result)
        {
            result = null;
            try
            {
                if (type == typeof(string))
                {
                    if (value.ValueKind != JsonValueKind.String) return false;
                    result = value.GetString();
                    return true;
                }
                if (type == typeof(bool))
                {
                    if (value.ValueKind == JsonValueKind.True || value.ValueKind == JsonValueKind.False) { result = value.GetBoolean(); return true; }
                    if (value.ValueKind == JsonValueKind.Number) { result = value.GetDouble() != 0; return true; }
                    return false;
                }
                if (type.IsPrimitive || type.IsEnum || type == typeof(decimal))
                {
                    double number;
                    if (value.ValueKind == JsonValueKind.Number) number = value.GetDouble();
                    else if (value.ValueKind == JsonValueKind.String && double.TryParse(value.GetString(), NumberStyles.Float, CultureInfo.InvariantCulture, out number)) { }
                    else return false;
                    Type target = type.IsEnum ? Enum.GetUnderlyingType(type) : type;
                    object converted = target == typeof(float) || target == typeof(double) || target == typeof(decimal)
                        ? Convert.ChangeType(number, target, CultureInfo.InvariantCulture)
                        : Convert.ChangeType(Math.Truncate(number), target, CultureInfo.InvariantCulture);
                    result = type.IsEnum ? Enum.ToObject(type, converted) : converted;
                    return true;
                }
                if (type.IsArray || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)))
                {
                    if (value.ValueKind != JsonValueKind.Array) return false;
                    Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                    var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(element));
                    foreach (JsonElement item in value.EnumerateArray())
                        list.Add(TryRead(item, element, null, out object read) ? read : Default(element));
                    if (type.IsArray)
                    {
                        Array array = Array.CreateInstance(element, list.Count);
                        list.CopyTo(array, 0);
                        result = array;
                    }
                    else result = list;
                    return true;
                }
                if (value.ValueKind != JsonValueKind.Object) return false;
                object nested = current ?? Activator.CreateInstance(type, true);
                Fill(nested, value);
                result = nested;
                return true;
            }
            catch (Exception e) when (e is FormatException || e is OverflowException || e is InvalidCastException)
            {
                return false;
            }
        }

        static object Default(Type t) => t == typeof(string) ? "" : t.IsValueType || t.IsArray ? (t.IsArray ? Array.CreateInstance(t.GetElementType(), 0) : Activator.CreateInstance(t)) : Activator.CreateInstance(t, true);

        static void WriteObject(StringBuilder sb, object obj, bool pretty, int depth)
        {
            sb.Append('{');
            bool first = true;
            foreach (FieldInfo f in SerializedFields(obj.GetType()))
            {
                if (!first) sb.Append(',');
                first = false;
                NewLine(sb, pretty, depth + 1);
                sb.Append(JsonSerializer.Serialize(f.Name)).Append(pretty ? ": " : ":");
                WriteValue(sb, f.GetValue(obj), f.FieldType, pretty, depth + 1);
            }
            if (!first) NewLine(sb, pretty, depth);
            sb.Append('}');
        }

        static void WriteValue(StringBuilder sb, object value, Type type, bool pretty, int depth)
        {
            if (type == typeof(string)) sb.Append(JsonSerializer.Serialize((string)value ?? ""));
            else if (type == typeof(bool)) sb.Append((bool)value ? "true" : "false");
            else if (type.IsEnum) sb.Append(Convert.ToInt64(value, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture));
            else if (type == typeof(float)) sb.Append(((float)value).ToString("R", CultureInfo.InvariantCulture));
            else if (type == typeof(double)) sb.Append(((double)value).ToString("R", CultureInfo.InvariantCulture));
            else if (type.IsPrimitive || type == typeof(decimal)) sb.Append(Convert.ToString(value, CultureInfo.InvariantCulture));
            else if (value is IList list || type.IsArray || type.IsGenericType)
            {
                Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                IList items = (IList)value ?? new object[0];
                sb.Append('[');
                for (int i = 0; i < items.Count; i++)
                {
                    if (i > 0) sb.Append(',');
                    NewLine(sb, pretty, depth + 1);
                    WriteValue(sb, items[i] ?? Default(element), element, pretty, depth + 1);
                }
                if (items.Count > 0) NewLine(sb, pretty, depth);
                sb.Append(']');
            }
            else WriteObject(sb, value ?? Activator.CreateInstance(type, true), pretty, depth);
        }

        static void NewLine(StringBuilder sb, bool pretty, int depth)
        {
            if (pretty) sb.Append('\n').Append(' ', 4 * depth);
        }
    }
}
