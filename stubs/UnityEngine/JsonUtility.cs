// Stand-in for UnityEngine.JsonUtility, by Unity's rules (the serialized fields Serialized.Fields picks: public or
// [SerializeField] fields of [Serializable] classes and structs, arrays and List<T> of them); enums as numbers, null strings as "".
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;

namespace UnityEngine
{
    /// <summary>
    /// Objects are turned into and out of JsonNode trees by recursion over arrays, List&lt;T&gt;,
    /// strings, enums, primitives and the fields Serialized.Fields picks. FromJson fills only the
    /// fields whose keys the JSON has, reusing nested objects that already exist.
    /// </summary>
    public static class JsonUtility
    {
        private static readonly JsonSerializerOptions options = new JsonSerializerOptions
        {
            NumberHandling = JsonNumberHandling.AllowReadingFromString
        };

        /// <summary>
        /// An array here becomes a JSON array, unlike Unity's JsonUtility, which does not take a
        /// top-level array or list.
        /// </summary>
        public static string ToJson(object obj)
        {
            return Write(obj, obj.GetType()).ToJsonString();
        }

        public static T FromJson<T>(string json)
        {
            return (T)Read(JsonNode.Parse(json), typeof(T), null);
        }

        private static JsonNode Write(object value, Type type)
        {
            Type element = ElementType(type);
            if (element != null)
            {
                var array = new JsonArray();
                foreach (object item in (IEnumerable)value ?? Array.Empty<object>())
                {
                    array.Add(Write(item, element));
                }
                return array;
            }
            if (type == typeof(string))
            {
                return JsonValue.Create((string)value ?? "");
            }
            if (type.IsEnum)
            {
                return JsonValue.Create(Convert.ToInt64(value));
            }
            if (type.IsPrimitive)
            {
                return JsonSerializer.SerializeToNode(value, type);
            }
            var obj = new JsonObject();
            value ??= Create(type);
            foreach (FieldInfo field in Serialized.Fields(type))
            {
                obj[field.Name] = Write(field.GetValue(value), field.FieldType);
            }
            return obj;
        }

        private static object Read(JsonNode node, Type type, object current)
        {
            Type element = ElementType(type);
            if (element != null)
            {
                var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(element));
                foreach (JsonNode item in node.AsArray())
                {
                    list.Add(Read(item, element, null));
                }
                if (!type.IsArray)
                {
                    return list;
                }
                Array array = Array.CreateInstance(element, list.Count);
                list.CopyTo(array, 0);
                return array;
            }
            if (type.IsEnum)
            {
                return Enum.ToObject(type, node.Deserialize<long>(options));
            }
            if (type == typeof(string) || type.IsPrimitive)
            {
                return node.Deserialize(type, options);
            }
            object obj = current ?? Create(type);
            foreach (FieldInfo field in Serialized.Fields(type))
            {
                JsonNode child = node[field.Name];
                if (child != null)
                {
                    field.SetValue(obj, Read(child, field.FieldType, field.GetValue(obj)));
                }
            }
            return obj;
        }

        // As Unity: the parameterless constructor if there is one, else an object with no constructor run.
        private static object Create(Type type)
        {
            return type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
                ? Activator.CreateInstance(type, true)
                : RuntimeHelpers.GetUninitializedObject(type);
        }

        private static Type ElementType(Type type)
        {
            if (type.IsArray)
            {
                return type.GetElementType();
            }
            return type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) ? type.GetGenericArguments()[0] : null;
        }
    }
}
