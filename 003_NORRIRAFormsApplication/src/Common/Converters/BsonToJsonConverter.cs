using MongoDB.Bson;
using Newtonsoft.Json;

namespace NORRIRA.Forms.Application.Common.Converters;

/// <summary>
/// Moves a BsonDocument through Newtonsoft.Json as JSON text.
/// </summary>
public class BsonToJsonConverter : JsonConverter<BsonDocument>
{
    public override BsonDocument ReadJson(JsonReader reader, Type objectType, BsonDocument existingValue, bool hasExistingValue, Newtonsoft.Json.JsonSerializer serializer)
    {
        // Expects the document as a JSON string token holding BSON-compatible JSON.
        var bsonString = reader.ReadAsString();
        return BsonDocument.Parse(bsonString);
    }

    public override void WriteJson(JsonWriter writer, BsonDocument value, Newtonsoft.Json.JsonSerializer serializer)
    {
        // Writes the document's JSON verbatim rather than as a quoted string.
        writer.WriteRawValue(value.ToJson());
    }
}
