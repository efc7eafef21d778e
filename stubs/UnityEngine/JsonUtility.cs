// Stands in for Unity's UnityEngine.JsonUtility: fills a new object's serialized fields (public or
// [SerializeField]) from JSON by field name; missing fields keep their defaults (a missing list is empty), unknown
// names are skipped; a blank text is an empty document.
using System;
using System.Collections;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public static class JsonUtility
    {
        public static T FromJson<T>(string json)
        {
            // a blank text asset (the art is blank here) reads as an empty document
            if (string.IsNullOrWhiteSpace(json))
            {
                json = "{}";
            }
            using (JsonDocument doc = JsonDocument.Parse(json))
            {
                return (T)Read(doc.RootElement, typeof(T));
            }
        }

        private static object Read(JsonElement e, Type type)
        {
            if (e.ValueKind == JsonValueKind.Null)
            {
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            }
            if (type == typeof(string))
            {
                return e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText();
            }
            if (type == typeof(bool))
            {
                return e.ValueKind == JsonValueKind.True;
            }
            if (type.IsEnum)
            {
                return Enum.ToObject(type, e.GetInt64());
            }
            if (type.IsPrimitive || type == typeof(decimal))
            {
                return Convert.ChangeType(e.GetDouble(), type, System.Globalization.CultureInfo.InvariantCulture);
            }
            Type element = SerializedFields.ListElementType(type);
            if (element != null)
            {
                int count = e.ValueKind == JsonValueKind.Array ? e.GetArrayLength() : 0;
                IList list = type.IsArray ? (IList)Array.CreateInstance(element, count) : (IList)Activator.CreateInstance(type);
                int i = 0;
                if (count > 0)
                {
                    foreach (JsonElement item in e.EnumerateArray())
                    {
                        object v = Read(item, element);
                        if (type.IsArray)
                        {
                            list[i++] = v;
                        }
                        else
                        {
                            list.Add(v);
                        }
                    }
                }
                return list;
            }
            object target = ObjectCloner.NewInstance(type);
            if (e.ValueKind != JsonValueKind.Object)
            {
                return target;
            }
            foreach (FieldInfo f in SerializedFields.Of(type))
            {
                JsonElement value;
                if (e.TryGetProperty(f.Name, out value))
                {
                    f.SetValue(target, Read(value, f.FieldType));
                }
                else if (f.GetValue(target) == null && SerializedFields.ListElementType(f.FieldType) != null)
                {
                    // Unity's serializer leaves no list null: a missing one is empty
                    f.SetValue(target, Read(default(JsonElement), f.FieldType));
                }
            }
            return target;
        }
    }
}
