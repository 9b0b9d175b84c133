// Stand-in for the Unity engine (UnityEngine): JsonUtility. As Unity: public and [SerializeField] fields (not
// properties), arrays, List<T>, nested [Serializable] classes and structs; a null string or class writes as its
// empty value; missing keys leave fields as they are.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Writes and reads JSON by walking an object's serialized instance fields with reflection;
    /// System.Text.Json is used only to escape names and strings and to parse the input text.
    /// </summary>
    public static class JsonUtility
    {
        static readonly JsonSerializerOptions opts = new JsonSerializerOptions { Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
        static IEnumerable<FieldInfo> Fields(Type t)
        {
            var chain = new List<Type>();
            for (var c = t; c != null && c != typeof(object) && !(c.Assembly == typeof(Object).Assembly && typeof(Object).IsAssignableFrom(c)); c = c.BaseType) chain.Insert(0, c);
            return chain.SelectMany(c => c.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)).Where(Object.Serialized);
        }
        static bool IsList(Type t) => t.IsArray || t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
        static Type Elem(Type t) => t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
        static object New(Type t) => t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
            ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);

        public static string ToJson(object obj) => ToJson(obj, false);
        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            var sb = new StringBuilder();
            WriteObject(sb, obj, prettyPrint, 0);
            return sb.ToString();
        }

        static void Line(StringBuilder sb, bool pretty, int depth) { if (pretty) sb.Append('\n').Append(' ', depth * 4); }
        static void WriteObject(StringBuilder sb, object o, bool pretty, int depth)
        {
            sb.Append('{');
            bool first = true;
            foreach (var f in Fields(o.GetType()))
            {
                if (!first) sb.Append(',');
                first = false;
                Line(sb, pretty, depth + 1);
                sb.Append(JsonSerializer.Serialize(f.Name, opts)).Append(pretty ? ": " : ":");
                WriteValue(sb, f.GetValue(o), f.FieldType, pretty, depth + 1);
            }
            if (!first) Line(sb, pretty, depth);
            sb.Append('}');
        }
        /// <summary>
        /// Nested classes and structs are written and read at any depth here, while Unity's
        /// serializer stops at a depth limit of 10.
        /// </summary>
        static void WriteValue(StringBuilder sb, object v, Type t, bool pretty, int depth)
        {
            if (t == typeof(string)) sb.Append(JsonSerializer.Serialize((string)v ?? "", opts));
            else if (t == typeof(bool)) sb.Append((bool)v ? "true" : "false");
            else if (t.IsEnum) sb.Append(Convert.ToInt64(v));
            else if (t == typeof(float)) sb.Append(((float)v).ToString("R", CultureInfo.InvariantCulture));
            else if (t == typeof(double)) sb.Append(((double)v).ToString("R", CultureInfo.InvariantCulture));
            else if (t.IsPrimitive) sb.Append(Convert.ToString(v, CultureInfo.InvariantCulture));
            else if (typeof(Object).IsAssignableFrom(t)) sb.Append("{\"instanceID\":").Append((v as Object)?.GetInstanceID() ?? 0).Append('}');
            else if (IsList(t))
            {
                sb.Append('[');
                int i = 0;
                if (v != null)
                    foreach (var e in (IEnumerable)v)
                    {
                        if (i++ > 0) sb.Append(',');
                        Line(sb, pretty, depth + 1);
                        WriteValue(sb, e, Elem(t), pretty, depth + 1);
                    }
                if (i > 0) Line(sb, pretty, depth);
                sb.Append(']');
            }
            else WriteObject(sb, v ?? New(t), pretty, depth);
        }

        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));
        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return null;
            if (typeof(Object).IsAssignableFrom(type)) throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
            var o = New(type);
            using (var d = JsonDocument.Parse(json)) Fill(o, d.RootElement);
            return o;
        }
        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (string.IsNullOrEmpty(json)) return;
            using (var d = JsonDocument.Parse(json)) Fill(objectToOverwrite, d.RootElement);
        }

        static void Fill(object o, JsonElement e)
        {
            if (e.ValueKind != JsonValueKind.Object) throw new ArgumentException("JSON must represent an object type.");
            foreach (var f in Fields(o.GetType()))
                if (e.TryGetProperty(f.Name, out var v)) f.SetValue(o, Read(v, f.FieldType, f.GetValue(o)));
        }
        static object Read(JsonElement e, Type t, object old)
        {
            if (e.ValueKind == JsonValueKind.Null) return t.IsValueType ? old : t == typeof(string) ? null : old;
            if (t == typeof(string)) return e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText();
            if (t == typeof(bool)) return e.ValueKind == JsonValueKind.True;
            if (t.IsEnum) return Enum.ToObject(t, e.ValueKind == JsonValueKind.String ? Enum.Parse(t, e.GetString()) : (object)(long)e.GetDouble());
            if (t.IsPrimitive && e.ValueKind == JsonValueKind.Number && e.TryGetInt64(out var n64)) return Convert.ChangeType(n64, t, CultureInfo.InvariantCulture);
            if (t.IsPrimitive) return Convert.ChangeType(e.ValueKind == JsonValueKind.String ? double.Parse(e.GetString(), CultureInfo.InvariantCulture) : e.GetDouble(), t, CultureInfo.InvariantCulture);
            if (typeof(Object).IsAssignableFrom(t)) return old;
            if (IsList(t))
            {
                if (e.ValueKind != JsonValueKind.Array) return old;
                var items = e.EnumerateArray().Select(x => Read(x, Elem(t), null)).ToList();
                if (t.IsArray) { var a = Array.CreateInstance(Elem(t), items.Count); for (int i = 0; i < a.Length; i++) a.SetValue(items[i], i); return a; }
                var l = (IList)Activator.CreateInstance(t);
                foreach (var x in items) l.Add(x);
                return l;
            }
            if (e.ValueKind != JsonValueKind.Object) return old;
            var n = old ?? New(t);
            Fill(n, e);
            return n;
        }
    }
}
