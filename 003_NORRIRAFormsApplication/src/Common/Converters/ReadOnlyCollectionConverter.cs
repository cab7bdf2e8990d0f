using System.Collections.ObjectModel;
using Newtonsoft.Json;

namespace NORRIRA.Forms.Application.Common.Converters;

/// <summary>
/// Lets Newtonsoft.Json build a ReadOnlyCollection by reading a List first.
/// </summary>
public class ReadOnlyCollectionConverter<T> : JsonConverter<ReadOnlyCollection<T>>
{
    public override void WriteJson(JsonWriter writer, ReadOnlyCollection<T>? value, JsonSerializer serializer)
    {
        // Passes the collection back to the same serializer, which must not pick this converter
        // again for the same value.
        serializer.Serialize(writer, value);
    }

    public override ReadOnlyCollection<T> ReadJson(JsonReader reader, Type objectType, ReadOnlyCollection<T>? existingValue, bool hasExistingValue, JsonSerializer serializer)
    {
        // A JSON null gives a null list, and the ReadOnlyCollection constructor throws on it.
        var list = serializer.Deserialize<List<T>>(reader);
        return new ReadOnlyCollection<T>(list!);
    }
}
