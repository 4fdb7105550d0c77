// Stand-in for the Unity engine (UnityEngine.JsonUtility): JSON of an object's public fields, as
// Unity writes and reads it; properties and dictionary fields are left out, as Unity leaves them.
using System;
using System.Collections;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine
{
    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions
        {
            IncludeFields = true,
            TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { FieldsOnly } }
        };

        static void FieldsOnly(JsonTypeInfo info)
        {
            for (int i = info.Properties.Count - 1; i >= 0; i--)
                if (!(info.Properties[i].AttributeProvider is FieldInfo) || typeof(IDictionary).IsAssignableFrom(info.Properties[i].PropertyType))
                    info.Properties.RemoveAt(i);
        }

        public static string ToJson(object obj)
        {
            return obj == null ? "" : JsonSerializer.Serialize(obj, obj.GetType(), options);
        }

        public static T FromJson<T>(string json)
        {
            return string.IsNullOrEmpty(json) ? default(T) : (T)JsonSerializer.Deserialize(json, typeof(T), options);
        }
    }
}
