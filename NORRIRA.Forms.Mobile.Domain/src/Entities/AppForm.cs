/*
 * Describes a form kept in the device's LiteDB store, with its identifiers, version, name and raw
 * BSON contents; properties marked with BsonField are stored under those lower-case keys.
 */
using LiteDB;

namespace NORRIRA.Forms.Mobile.Domain.Entities;

public class AppForm
{
    /// <summary>
    /// Each new instance gets a fresh ObjectId, so it is keyed before insert; loading from the
    /// store sets the stored id over it.
    /// </summary>
    [BsonId]
    [BsonField("_id")]
    public ObjectId Id { get; set; } = ObjectId.NewObjectId();

    [BsonField("formId")]
    public Guid FormId { get; set; } = Guid.Empty;

    [BsonField("formVersion")]
    public string? FormVersion { get; set; }

    public string? FormUniqueId { get; set; }

    public int FormVersionId { get; set; }

    [BsonField("formName")]
    public string? FormName { get; set; }

    [BsonField("formData")]
    public BsonDocument? FormData { get; set; }

    public DateTimeOffset CreatedOn { get; set; }

    public DateTimeOffset? UpdatedOn { get; set; }
}
