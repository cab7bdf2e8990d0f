/*
 * Maps a stored form submission to its MongoDB document. The string Id is stored as an ObjectId,
 * the Guid fields are stored as strings, and the answers in Data are kept as a free-form BSON
 * document. Stored fields with no matching property are ignored on read. ReferenceId, CreatedOn
 * and Tags have no BsonElement, so their element names are the property names.
 */
using MongoDB.Bson;
using MongoDB.Bson.Serialization.Attributes;

namespace NORRIRA.Forms.Mongo.Domain.Entities
{
    [BsonIgnoreExtraElements]
    public class FormData
    {
        [BsonId]
        [BsonElement("_id")]
        [BsonRepresentation(BsonType.ObjectId)]
        public string Id {  get; set; }

        [BsonElement("formId")]
        [BsonRepresentation(BsonType.String)]
        public Guid FormId { get; set; }

        [BsonElement("formVersionId")]
        public int FormVersionId { get; set; }

        [BsonElement("ownerId")]
        [BsonRepresentation(BsonType.String)]
        public Guid? OwnerId { get; set; }

        public Object ReferenceId { get; set; }

        [BsonElement("data")]
        public BsonDocument Data { get; set; }

        [BsonRepresentation(BsonType.DateTime)]
        public DateTimeOffset CreatedOn { get; set; }

        [BsonElement("formUniqueId")]
        public string FormUniqueId { get; set; }

        public List<Tag> Tags { get; set; } = new List<Tag>();
    }

    public class Tag
    {
        [BsonElement("key")]
        public string Key { get; set; }
        [BsonElement("value")]
        public string Value { get; set; }
    }
}
