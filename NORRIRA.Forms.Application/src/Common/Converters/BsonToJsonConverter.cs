using MongoDB.Bson;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace NORRIRA.Forms.Application.Common.Converters;

/// <summary>
/// Moves a BsonDocument through Newtonsoft.Json as JSON text.
/// </summary>
public class BsonToJsonConverter : JsonConverter<BsonDocument>
{
    public override BsonDocument ReadJson(JsonReader reader, Type objectType, BsonDocument existingValue, bool hasExistingValue, Newtonsoft.Json.JsonSerializer serializer)
    {
        // Reads the token the reader is at: the document as WriteJson writes it (a JSON object),
        // or a JSON string token holding BSON-compatible JSON.
        var bsonString = JToken.ReadFrom(reader).ToString();
        return BsonDocument.Parse(bsonString);
    }

    public override void WriteJson(JsonWriter writer, BsonDocument value, Newtonsoft.Json.JsonSerializer serializer)
    {
        // Writes the document's JSON verbatim rather than as a quoted string.
        writer.WriteRawValue(value.ToJson());
    }
}
