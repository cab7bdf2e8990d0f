/*
 * Stores a V2 form in MongoDB under a new Guid id, with optional variant changes.
 */
using MongoDB.Bson.Serialization.Attributes;

namespace NORRIRA.Forms.Domain.Entities.V2;


/// <summary>
/// For mongo
/// </summary>
public class FormEntity : Dummy
{
    [BsonId]
    public Guid Id { get; set; } = Guid.NewGuid();
    public FormVariant? VariantChanges { get; set; }
}
