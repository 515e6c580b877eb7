// Stand-in for the Unity engine (UnityEngine): JsonUtility with Unity's serializer rules, on Newtonsoft.Json; plain, renders nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine.Events;

namespace UnityEngine
{
    /// <summary>
    /// Unity's rules: public and [SerializeField] instance fields only (no properties, static, readonly
    /// or [NonSerialized] fields; no DateTime, Dictionary, delegates, interfaces, abstract or object
    /// fields), base-class fields first. Enums are numbers. Nested [Serializable] classes are written
    /// by value under their declared type; a null one is written as a default instance (depth limit 10),
    /// a null string as "", a null list or array as []. Engine object references are written as
    /// {"instanceID":n} and skipped on reading. A top-level list, array or primitive gives "{}".
    /// Reading: "" or null gives null; objects are made without running a constructor; keys not in
    /// the JSON leave the field as it is (so default for new objects), unknown keys are ignored, a JSON
    /// null leaves the field as it is. Floats are written like Unity ("1.5", "100.0").
    /// </summary>
    public static class JsonUtility
    {
        private const int MaxDepth = 10;

        public static string ToJson(object obj) => ToJson(obj, false);

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            Type t = obj.GetType();
            if (t.IsPrimitive || obj is string || t.IsEnum || t.IsArray || obj is IList || obj is IDictionary) return "{}";
            var sw = new StringWriter(CultureInfo.InvariantCulture);
            using (var w = new JsonTextWriter(sw) { Formatting = prettyPrint ? Formatting.Indented : Formatting.None, Indentation = 4 })
                WriteObject(w, obj, t, 0);
            return sw.ToString();
        }

        public static T FromJson<T>(string json) => FromJson(json, typeof(T)) is T value ? value : default;

        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return null;
            if (type == null) throw new ArgumentNullException(nameof(type));
            if (typeof(Object).IsAssignableFrom(type))
                throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
            if (type.IsPrimitive || type == typeof(string) || type.IsEnum || type.IsArray || typeof(IList).IsAssignableFrom(type) || type.IsAbstract || type.IsInterface)
                throw new ArgumentException("JSON must represent an object type.");
            JObject o = Parse(json);
            object result = type.IsValueType ? Activator.CreateInstance(type) : RuntimeHelpers.GetUninitializedObject(type);
            Populate(result, type, o, 0, false);
            return result;
        }

        /// <summary>Sets the fields present in the JSON on an existing object (ScriptableObjects and MonoBehaviours too).</summary>
        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (objectToOverwrite == null) throw new ArgumentNullException(nameof(objectToOverwrite));
            if (string.IsNullOrEmpty(json)) return;
            Populate(objectToOverwrite, objectToOverwrite.GetType(), Parse(json), 0, true);
        }

        private static JObject Parse(string json)
        {
            JToken token;
            try
            {
                using var reader = new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None, FloatParseHandling = FloatParseHandling.Double };
                token = JToken.ReadFrom(reader);
            }
            catch (JsonException e) { throw new ArgumentException("JSON parse error: " + e.Message, e); }
            return token as JObject ?? throw new ArgumentException("JSON must represent an object type.");
        }

        /// <summary>
        /// UnityEvent fields are never written or read in this stub, unlike Unity's JsonUtility,
        /// which serializes their persistent calls.
        /// </summary>
        private static bool Skipped(Type t) => typeof(UnityEventBase).IsAssignableFrom(t);

        private static Type ElementOrSelf(Type t)
            => t.IsArray ? t.GetElementType() : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : t;

        // ---- writing ----
        private static void WriteObject(JsonWriter w, object obj, Type type, int depth)
        {
            w.WriteStartObject();
            foreach (FieldInfo f in Cloner.SerializedFields(type))
            {
                if (Cloner.IsEngineType(f.DeclaringType) && !type.IsValueType) continue;
                if (Skipped(f.FieldType)) continue;
                if (!Cloner.IsSerializableType(f.FieldType, 0)) continue;
                if (Cloner.IsSerializableClass(f.FieldType) && !f.FieldType.IsValueType && depth >= MaxDepth) continue;
                w.WritePropertyName(f.Name);
                WriteValue(w, f.GetValue(obj), f.FieldType, depth);
            }
            w.WriteEndObject();
        }

        private static void WriteValue(JsonWriter w, object v, Type declared, int depth)
        {
            if (declared == typeof(string)) { w.WriteValue((string)v ?? ""); return; }
            if (declared.IsEnum) { w.WriteRawValue(Convert.ToInt64(v, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture)); return; }
            if (declared == typeof(float)) { w.WriteRawValue(Number((float)v)); return; }
            if (declared == typeof(double)) { w.WriteRawValue(Number((double)v)); return; }
            if (declared == typeof(bool)) { w.WriteValue((bool)v); return; }
            if (declared == typeof(char)) { w.WriteValue((int)(char)v); return; }
            if (declared.IsPrimitive) { w.WriteRawValue(Convert.ToString(v, CultureInfo.InvariantCulture)); return; }
            if (typeof(Object).IsAssignableFrom(declared))
            {
                w.WriteStartObject();
                w.WritePropertyName("instanceID");
                w.WriteValue((v as Object) == null ? 0 : ((Object)v).GetInstanceID());
                w.WriteEndObject();
                return;
            }
            Type element = declared.IsArray ? declared.GetElementType()
                : declared.IsGenericType && declared.GetGenericTypeDefinition() == typeof(List<>) ? declared.GetGenericArguments()[0] : null;
            if (element != null)
            {
                w.WriteStartArray();
                if (v != null)
                    foreach (object e in (IEnumerable)v)
                    {
                        if (Cloner.IsSerializableClass(element) && !element.IsValueType && depth + 1 >= MaxDepth) break;
                        WriteValue(w, e, element, depth + 1);
                    }
                w.WriteEndArray();
                return;
            }
            object value = v ?? RuntimeHelpers.GetUninitializedObject(declared);
            WriteObject(w, value, declared, depth + 1);
        }

        private static string Number(double d)
        {
            if (double.IsNaN(d) || double.IsInfinity(d)) return "0.0";
            string s = d.ToString("R", CultureInfo.InvariantCulture);
            return s.IndexOfAny(new[] { '.', 'E', 'e' }) < 0 ? s + ".0" : s;
        }

        private static string Number(float f)
        {
            if (float.IsNaN(f) || float.IsInfinity(f)) return "0.0";
            string s = f.ToString("R", CultureInfo.InvariantCulture);
            return s.IndexOfAny(new[] { '.', 'E', 'e' }) < 0 ? s + ".0" : s;
        }

        // ---- reading ----
        private static void Populate(object target, Type type, JObject o, int depth, bool overwrite)
        {
            foreach (FieldInfo f in Cloner.SerializedFields(type))
            {
                if (Cloner.IsEngineType(f.DeclaringType) && !type.IsValueType) continue;
                if (Skipped(f.FieldType) || typeof(Object).IsAssignableFrom(ElementOrSelf(f.FieldType))) continue;
                if (!Cloner.IsSerializableType(f.FieldType, 0)) continue;
                if (!o.TryGetValue(f.Name, out JToken token) || token.Type == JTokenType.Null) continue;
                object existing = overwrite ? f.GetValue(target) : null;
                object value = Read(token, f.FieldType, existing, depth, overwrite);
                if (value != null || !f.FieldType.IsValueType) f.SetValue(target, value);
            }
        }

        private static object Read(JToken token, Type t, object existing, int depth, bool overwrite)
        {
            try
            {
                if (t == typeof(string)) return token.Type == JTokenType.String ? (string)token : token.ToString(Formatting.None);
                if (t == typeof(bool)) return token.Type == JTokenType.Boolean ? (bool)token : Convert.ToDouble(((JValue)token).Value, CultureInfo.InvariantCulture) != 0;
                if (t.IsEnum)
                {
                    if (token.Type == JTokenType.String) return Enum.Parse(t, (string)token, true);
                    return Enum.ToObject(t, Convert.ToInt64(((JValue)token).Value, CultureInfo.InvariantCulture));
                }
                if (t == typeof(char)) return (char)Convert.ToInt32(((JValue)token).Value, CultureInfo.InvariantCulture);
                if (t.IsPrimitive)
                {
                    object raw = ((JValue)token).Value;
                    if (t == typeof(float) || t == typeof(double)) return Convert.ChangeType(raw, t, CultureInfo.InvariantCulture);
                    return Convert.ChangeType(raw is double d ? Math.Round(d) : raw is string s ? double.Parse(s, CultureInfo.InvariantCulture) : raw, t, CultureInfo.InvariantCulture);
                }
            }
            catch (Exception e) when (e is FormatException || e is InvalidCastException || e is OverflowException || e is ArgumentException)
            {
                return t.IsValueType ? Activator.CreateInstance(t) : null;
            }
            if (t.IsArray || t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                if (!(token is JArray array)) return existing;
                Type element = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                var items = new List<object>();
                foreach (JToken item in array)
                    items.Add(item.Type == JTokenType.Null ? (element.IsValueType ? Activator.CreateInstance(element) : element == typeof(string) ? "" : null)
                        : Read(item, element, null, depth + 1, false));
                if (t.IsArray)
                {
                    Array result = Array.CreateInstance(element, items.Count);
                    for (int i = 0; i < items.Count; i++) result.SetValue(items[i], i);
                    return result;
                }
                var list = (IList)Activator.CreateInstance(t);
                foreach (object item in items) list.Add(item);
                return list;
            }
            if (!(token is JObject obj) || depth >= MaxDepth || typeof(Object).IsAssignableFrom(t)) return existing;
            object target = existing ?? (t.IsValueType ? Activator.CreateInstance(t) : RuntimeHelpers.GetUninitializedObject(t));
            Populate(target, t, obj, depth + 1, overwrite);
            return target;
        }
    }
}
