using LiteDB;
using System.Text.Json;
using NORRIRA.Forms.Shared.Enums;

namespace NORRIRA.Forms.Mobile.Domain.Entities;

public class AppFormData

{
    [BsonId]
    [BsonField("_id")]
    public ObjectId Id { get; set; } = ObjectId.NewObjectId();

    /// <summary>
    /// Marked required, so every entry must be created with a RequestId.
    /// </summary>
    [BsonField]
    public required string RequestId { get; set; }

    [BsonField("data")]
    public BsonDocument? Data { get; set; }

    public DateTimeOffset CreatedOn { get; set; }

    public DateTimeOffset? ModifiedOn { get; set; }

    public DateTimeOffset? SubmittedOn { get; set; }

    public DateTimeOffset? CompletedOn { get; set; }

    public DateTimeOffset? StartedOn { get; set; }

    public DateTimeOffset? SubmitReQuestedOn { get; set; }

    public GPSData? StartLocation { get; set; }

    public GPSData? EndLocation { get; set; }

    /// <summary>
    /// Typed as object, so whatever id type is assigned is persisted as given.
    /// </summary>
    [BsonField("cloudId")]
    public object? CloudId { get; set; }

    /// <summary>
    /// The MongoDB attribute asks for the name; the device's LiteDB store keeps the number (its mapper
    /// is set to EnumAsInteger, since several names share one value).
    /// </summary>
    [BsonField("submissionResult")]
    [MongoDB.Bson.Serialization.Attributes.BsonRepresentation(MongoDB.Bson.BsonType.String)]
    public SubmissionResultType SubmissionResult { get; set; }

    /// <summary>
    /// BsonRef stores only the ids of the field states; loading them back needs an Include,
    /// otherwise the entries come back with just their ids set.
    /// </summary>
    [BsonRef(nameof(FormFieldState))]
    [BsonField("formFieldStates")]
    public List<FormFieldState> FormFieldStates { get; set; } = [];
}
