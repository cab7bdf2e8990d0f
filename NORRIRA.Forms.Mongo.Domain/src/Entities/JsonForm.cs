/*
 * Maps a stored form definition with an ObjectId-backed string Id, version and name strings, and
 * FormData kept as a raw BSON document. Stored fields with no matching property are ignored on
 * read.
 */
using MongoDB.Bson;
using MongoDB.Bson.Serialization.Attributes;

namespace NORRIRA.Forms.Mongo.Domain.Entities
{
    [BsonIgnoreExtraElements]
    public class JsonForm
    {
        [BsonId]
        [BsonRepresentation(BsonType.ObjectId)]
        public string Id { get; set; }

        [BsonElement("formVersion")]
        public string FormVersion { get; set; }

        [BsonElement("formName")]
        public string FormName { get; set; }

        [BsonElement("formData")]
        public BsonDocument FormData { get; set; }
        
        public DateTimeOffset CreatedOn { get; set; }
    }
}
