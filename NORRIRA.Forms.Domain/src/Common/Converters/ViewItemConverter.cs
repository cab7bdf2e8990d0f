/*
 * Serializes ViewItem and its subclasses as flat JSON objects, and rebuilds them from that JSON.
 * Each object gets a "type" entry holding the runtime type's assembly-qualified name, which
 * ReadJson reads back to choose the class to create. Both directions walk public properties by
 * reflection and pass each name through ConvertToCamelCase, so the keys written match the keys
 * read.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using NORRIRA.Forms.Domain.Entities;

namespace NORRIRA.Forms.Domain.Common.Converters;

public class ViewItemConverter : JsonConverter
{
    public override bool CanConvert(Type objectType)
    {
        return typeof(ViewItem).IsAssignableFrom(objectType);
    }

    public override object? ReadJson(JsonReader reader, Type objectType, object? existingValue, JsonSerializer serializer)
    {
        if (reader.TokenType == JsonToken.Null) return null;
        var jObject = JObject.Load(reader);
        var typeName = jObject["type"]?.Value<string>() ?? string.Empty;
        // Type.GetType needs the assembly-qualified name written by WriteJson. A missing or unknown
        // name is read as the declared type.
        var type = Type.GetType(typeName) ?? objectType;

        if (type != null && typeof(ViewItem).IsAssignableFrom(type))
            if (Activator.CreateInstance(type) is ViewItem target)
            {
                // Each writable property is filled from the key with its first letter lowercased.
                // Missing keys leave whatever value the parameterless constructor set. Values go
                // through the serializer, so nested ViewItem values reach this converter again.
                foreach (var prop in target.GetType().GetProperties())
                    if (prop.CanWrite)
                    {
                        var value = jObject[ConvertToCamelCase(prop.Name)];
                        if (value != null) prop.SetValue(target, value.ToObject(prop.PropertyType, serializer));
                    }

                return target;
            }

        return serializer.Deserialize(reader);
    }

    public override void WriteJson(JsonWriter writer, object? value, JsonSerializer serializer)
    {
        var jObject = new JObject
        {
            { "type", value?.GetType().AssemblyQualifiedName }
        };

        if (value != null)
            foreach (var prop in value.GetType().GetProperties())
                if (prop.CanRead)
                {
                    var propertyValue = prop.GetValue(value, null);
                    // A null property is written as an explicit JSON null, not left out.
                    jObject.Add(ConvertToCamelCase(prop.Name), propertyValue == null ? null : JToken.FromObject(propertyValue, serializer));
                }

        jObject.WriteTo(writer);
    }

    private string ConvertToCamelCase(string name)
    {
        // Only the first character changes: "Id" becomes "id", "URL" becomes "uRL", and "id" or
        // "2nd" come back unchanged.
        if (string.IsNullOrEmpty(name) || !char.IsUpper(name[0]))
            return name;
        return char.ToLower(name[0]) + name.Substring(1);
    }
}
