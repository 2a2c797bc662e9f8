using System;
using System.Collections;
using Newtonsoft.Json;

namespace Obledex.PLC.DescriptionFile.Structure
{
    /// <summary>
    /// Reads a property declared by its interface (or as a list of interfaces) as the concrete
    /// type T, so that the JSON text of a parsed description file can be read back.
    /// </summary>
    internal sealed class ConcreteConverter<T> : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return true;
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            var value = serializer.Deserialize<T>(reader);
            if (value == null || objectType.IsInstanceOfType(value))
            {
                return value;
            }
            // A list of concrete items goes into a new list of the declared item type.
            var list = (IList)Activator.CreateInstance(objectType);
            foreach (var item in (IEnumerable)value)
            {
                list.Add(item);
            }
            return list;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            serializer.Serialize(writer, value);
        }
    }
}
