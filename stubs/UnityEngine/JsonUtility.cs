// Stand-in for the Unity engine's JsonUtility: JSON of an object's serialized fields (public or
// [SerializeField], not [NonSerialized]); enums are written as numbers, a Unity object as its
// instance id.
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public static class JsonUtility
    {
        public static string ToJson(object obj)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                using (Utf8JsonWriter writer = new Utf8JsonWriter(stream))
                {
                    writer.WriteStartObject();
                    WriteFields(writer, obj, obj.GetType());
                    writer.WriteEndObject();
                }
                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }

        public static T FromJson<T>(string json)
        {
            using (JsonDocument document = JsonDocument.Parse(json))
            {
                return (T)AssetReader.ReadValue(document.RootElement, typeof(T), null);
            }
        }

        private static void Write(Utf8JsonWriter writer, object value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }
            Type type = value.GetType();
            if (value is string)
            {
                writer.WriteStringValue((string)value);
            }
            else if (value is bool)
            {
                writer.WriteBooleanValue((bool)value);
            }
            else if (type.IsEnum)
            {
                writer.WriteNumberValue(Convert.ToInt64(value));
            }
            else if (type.IsPrimitive || value is decimal)
            {
                writer.WriteRawValue(Convert.ToString(value, CultureInfo.InvariantCulture));
            }
            else if (value is IList)
            {
                writer.WriteStartArray();
                foreach (object item in (IList)value)
                {
                    Write(writer, item);
                }
                writer.WriteEndArray();
            }
            else if (value is Object)
            {
                writer.WriteStartObject();
                writer.WriteNumber("instanceID", ((Object)value).GetInstanceID());
                writer.WriteEndObject();
            }
            else
            {
                writer.WriteStartObject();
                // Any other value, class or struct, has its fields written whatever its type.
                // Unity writes a field of a custom type only when that type is marked
                // [Serializable].
                WriteFields(writer, value, type);
                writer.WriteEndObject();
            }
        }

        /// <summary>
        /// Base class fields first.
        /// </summary>
        private static void WriteFields(Utf8JsonWriter writer, object value, Type type)
        {
            if (type.BaseType != null && type.BaseType != typeof(object))
            {
                WriteFields(writer, value, type.BaseType);
            }
            foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (Object.IsSerialized(field))
                {
                    writer.WritePropertyName(field.Name);
                    Write(writer, field.GetValue(value));
                }
            }
        }
    }
}
