// Stand-in for UnityEngine's JsonUtility (Unity engine is not on this machine).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>Public and [SerializeField] fields only; objects made without a constructor; enums as ints.</summary>
    public static class JsonUtility
    {
        private const int MaxDepth = 10;

        public static string ToJson(object obj)
        {
            if (obj == null) return "";
            var stream = new MemoryStream();
            var options = new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
            using (var w = new Utf8JsonWriter(stream, options)) WriteObject(w, obj, 0);
            return Encoding.UTF8.GetString(stream.ToArray());
        }

        public static T FromJson<T>(string json)
        {
            if (string.IsNullOrEmpty(json)) return default(T);
            object obj = New(typeof(T));
            using (JsonDocument doc = JsonDocument.Parse(json)) ReadFields(obj, doc.RootElement, 0);
            return (T)obj;
        }

        private static object New(Type type) { return type.IsValueType ? Activator.CreateInstance(type) : RuntimeHelpers.GetUninitializedObject(type); }

        private static IEnumerable<FieldInfo> Fields(Type type)
        {
            var chain = new List<Type>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType) chain.Insert(0, t);
            foreach (Type t in chain)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsDefined(typeof(NonSerializedAttribute)) && !f.IsInitOnly && Supported(f.FieldType))
                        yield return f;
        }

        private static bool Supported(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
            // Element types are checked recursively, so arrays or lists of arrays or lists are
            // accepted here, while Unity's serializer does not serialize such nested collections.
            if (t.IsArray) return t.GetArrayRank() == 1 && Supported(t.GetElementType());
            if (t.IsGenericType) return t.GetGenericTypeDefinition() == typeof(List<>) && Supported(t.GetGenericArguments()[0]);
            if (typeof(Object).IsAssignableFrom(t) || typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract) return false;
            // Every struct counts as serializable here, while Unity needs the Serializable
            // attribute on custom structs as well as on classes.
            return t.IsValueType || t.IsDefined(typeof(SerializableAttribute), false);
        }

        private static Type ElementType(Type t) { return t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0]; }

        private static void WriteObject(Utf8JsonWriter w, object obj, int depth)
        {
            w.WriteStartObject();
            if (depth <= MaxDepth)
            {
                foreach (FieldInfo f in Fields(obj.GetType()))
                {
                    w.WritePropertyName(f.Name);
                    WriteValue(w, f.FieldType, f.GetValue(obj), depth);
                }
            }
            w.WriteEndObject();
        }

        private static void WriteValue(Utf8JsonWriter w, Type t, object v, int depth)
        {
            if (t == typeof(string)) w.WriteStringValue((string)v ?? "");
            else if (t == typeof(bool)) w.WriteBooleanValue((bool)v);
            else if (t.IsEnum) w.WriteNumberValue(Convert.ToInt64(v));
            else if (t == typeof(float)) w.WriteNumberValue(float.IsFinite((float)v) ? (float)v : 0f);
            else if (t == typeof(double)) w.WriteNumberValue(double.IsFinite((double)v) ? (double)v : 0d);
            else if (t == typeof(ulong)) w.WriteNumberValue((ulong)v);
            else if (t == typeof(char)) w.WriteNumberValue((char)v);
            else if (t.IsPrimitive) w.WriteNumberValue(Convert.ToInt64(v));
            else if (t.IsArray || t.IsGenericType)
            {
                w.WriteStartArray();
                if (v != null) foreach (object item in (IEnumerable)v) WriteValue(w, ElementType(t), item, depth + 1);
                w.WriteEndArray();
            }
            else WriteObject(w, v ?? New(t), depth + 1);
        }

        private static void ReadFields(object obj, JsonElement e, int depth)
        {
            if (e.ValueKind != JsonValueKind.Object) return;
            foreach (FieldInfo f in Fields(obj.GetType()))
                if (e.TryGetProperty(f.Name, out JsonElement v)) f.SetValue(obj, ReadValue(f.FieldType, v, depth));
        }

        private static object ReadValue(Type t, JsonElement e, int depth)
        {
            JsonValueKind k = e.ValueKind;
            if (t == typeof(string)) return k == JsonValueKind.String ? e.GetString() : k == JsonValueKind.Null ? null : e.GetRawText();
            if (t == typeof(bool)) return k == JsonValueKind.True || (k == JsonValueKind.Number && e.GetDouble() != 0);
            if (t.IsPrimitive || t.IsEnum)
            {
                if (k != JsonValueKind.Number) return Activator.CreateInstance(t);
                if (t == typeof(float)) return e.GetSingle();
                if (t == typeof(double)) return e.GetDouble();
                if (t == typeof(ulong)) return e.GetUInt64();
                long n = e.TryGetInt64(out long l) ? l : (long)e.GetDouble();
                return t.IsEnum ? Enum.ToObject(t, n) : Convert.ChangeType(n, t);
            }
            if (t.IsArray || t.IsGenericType)
            {
                Type et = ElementType(t);
                var items = new List<object>();
                if (k == JsonValueKind.Array) foreach (JsonElement item in e.EnumerateArray()) items.Add(ReadValue(et, item, depth + 1));
                if (t.IsArray)
                {
                    Array a = Array.CreateInstance(et, items.Count);
                    for (int i = 0; i < items.Count; i++) a.SetValue(items[i], i);
                    return a;
                }
                var list = (IList)Activator.CreateInstance(t);
                foreach (object item in items) list.Add(item);
                return list;
            }
            object obj = New(t);
            if (depth < MaxDepth) ReadFields(obj, e, depth + 1);
            return obj;
        }
    }
}
