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
        // Passes the items back to the serializer as a list, so it does not pick this converter
        // again for the same value.
        serializer.Serialize(writer, value?.ToList());
    }

    public override ReadOnlyCollection<T> ReadJson(JsonReader reader, Type objectType, ReadOnlyCollection<T>? existingValue, bool hasExistingValue, JsonSerializer serializer)
    {
        // A JSON null gives a null list, and so a null collection.
        var list = serializer.Deserialize<List<T>>(reader);
        return list == null ? null : new ReadOnlyCollection<T>(list);
    }
}
