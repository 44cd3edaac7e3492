// Stand-in for the Unity engine (UnityEngine): JsonUtility over public and [SerializeField] fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public static class JsonUtility
    {
        public static string ToJson(object obj)
        {
            return ToJson(obj, false);
        }

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null)
            {
                return "";
            }
            using (MemoryStream stream = new MemoryStream())
            {
                using (Utf8JsonWriter w = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = prettyPrint }))
                {
                    WriteObject(w, obj, 0);
                }
                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }

        public static T FromJson<T>(string json)
        {
            return (T)FromJson(json, typeof(T));
        }

        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json))
            {
                return null;
            }
            if (typeof(Object).IsAssignableFrom(type))
            {
                throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
            }
            object target = type.IsValueType ? Activator.CreateInstance(type) : CreateInstance(type);
            using (JsonDocument doc = JsonDocument.Parse(json))
            {
                return ReadInto(doc.RootElement, target);
            }
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (string.IsNullOrEmpty(json) || objectToOverwrite == null)
            {
                return;
            }
            using (JsonDocument doc = JsonDocument.Parse(json))
            {
                ReadInto(doc.RootElement, objectToOverwrite);
            }
        }

        private static object CreateInstance(Type type)
        {
            ConstructorInfo ctor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            return ctor != null ? ctor.Invoke(null) : RuntimeHelpers.GetUninitializedObject(type);
        }

        private static IEnumerable<FieldInfo> Fields(Type type)
        {
            Stack<Type> chain = new Stack<Type>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(ValueType) && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                chain.Push(t);
            }
            foreach (Type t in chain)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !typeof(Delegate).IsAssignableFrom(f.FieldType))
                    {
                        yield return f;
                    }
                }
            }
        }

        private static void WriteObject(Utf8JsonWriter w, object obj, int depth)
        {
            w.WriteStartObject();
            foreach (FieldInfo f in Fields(obj.GetType()))
            {
                object v = f.GetValue(obj);
                if (depth > 10 || (v == null && !f.FieldType.IsArray && f.FieldType != typeof(string) && !IsList(f.FieldType) && !(f.FieldType.IsClass && f.FieldType.IsDefined(typeof(SerializableAttribute), false))))
                {
                    continue;
                }
                w.WritePropertyName(f.Name);
                WriteValue(w, v, f.FieldType, depth);
            }
            w.WriteEndObject();
        }

        private static bool IsList(Type t)
        {
            return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
        }

        private static void WriteValue(Utf8JsonWriter w, object v, Type type, int depth)
        {
            if (type == typeof(string))
            {
                w.WriteStringValue((string)v ?? "");
            }
            else if (type == typeof(bool))
            {
                w.WriteBooleanValue((bool)v);
            }
            else if (type.IsEnum)
            {
                w.WriteNumberValue(Convert.ToInt64(v));
            }
            else if (type == typeof(float))
            {
                w.WriteNumberValue((float)v);
            }
            else if (type == typeof(double))
            {
                w.WriteNumberValue((double)v);
            }
            else if (type.IsPrimitive)
            {
                w.WriteNumberValue(Convert.ToDecimal(v));
            }
            else if (typeof(Object).IsAssignableFrom(type))
            {
                w.WriteStartObject();
                w.WriteNumber("instanceID", v is Object o && o ? o.GetInstanceID() : 0);
                w.WriteEndObject();
            }
            else if (type.IsArray || IsList(type))
            {
                Type elem = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                w.WriteStartArray();
                if (v != null)
                {
                    foreach (object item in (IEnumerable)v)
                    {
                        WriteValue(w, item, elem, depth + 1);
                    }
                }
                w.WriteEndArray();
            }
            else
            {
                if (v == null)
                {
                    v = CreateInstance(type);
                }
                WriteObject(w, v, depth + 1);
            }
        }

        private static object ReadInto(JsonElement e, object target)
        {
            if (e.ValueKind != JsonValueKind.Object)
            {
                return target;
            }
            foreach (FieldInfo f in Fields(target.GetType()))
            {
                if (e.TryGetProperty(f.Name, out JsonElement p))
                {
                    try
                    {
                        f.SetValue(target, ReadValue(p, f.FieldType, f.GetValue(target)));
                    }
                    catch (Exception ex) when (ex is InvalidOperationException || ex is FormatException)
                    {
                    }
                }
            }
            return target;
        }

        private static object ReadValue(JsonElement p, Type type, object existing)
        {
            if (type == typeof(string))
            {
                return p.ValueKind == JsonValueKind.String ? p.GetString() : p.ToString();
            }
            if (type == typeof(bool))
            {
                return p.ValueKind == JsonValueKind.True || (p.ValueKind == JsonValueKind.Number && p.GetDouble() != 0);
            }
            if (type.IsEnum)
            {
                return p.ValueKind == JsonValueKind.String ? Enum.Parse(type, p.GetString()) : Enum.ToObject(type, p.GetInt64());
            }
            if (type.IsPrimitive)
            {
                return Convert.ChangeType(p.GetDouble(), type);
            }
            if (typeof(Object).IsAssignableFrom(type))
            {
                return existing;
            }
            if (type.IsArray || IsList(type))
            {
                Type elem = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                List<object> items = new List<object>();
                if (p.ValueKind == JsonValueKind.Array)
                {
                    foreach (JsonElement item in p.EnumerateArray())
                    {
                        items.Add(ReadValue(item, elem, elem.IsValueType ? Activator.CreateInstance(elem) : null));
                    }
                }
                if (type.IsArray)
                {
                    Array arr = Array.CreateInstance(elem, items.Count);
                    for (int i = 0; i < items.Count; i++)
                    {
                        arr.SetValue(items[i], i);
                    }
                    return arr;
                }
                IList list = (IList)Activator.CreateInstance(type);
                foreach (object item in items)
                {
                    list.Add(item);
                }
                return list;
            }
            object target = existing ?? (type.IsValueType ? Activator.CreateInstance(type) : CreateInstance(type));
            return ReadInto(p, target);
        }
    }
}
