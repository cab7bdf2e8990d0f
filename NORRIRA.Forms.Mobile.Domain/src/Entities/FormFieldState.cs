using LiteDB;
using System.Text.Json;
using NORRIRA.Forms.Shared.Enums;

namespace NORRIRA.Forms.Mobile.Domain.Entities;

public class FormFieldState

{
    [BsonId]
    [BsonField("_id")]
    public ObjectId Id { get; set; } = ObjectId.NewObjectId();

    [BsonField("fieldId")]
    public string? FieldId { get; set; }

    /// <summary>
    /// Stored under "value" even though the property is named DefaultValue.
    /// </summary>
    [BsonField("value")]
    public object? DefaultValue { get; set; }

    /// <summary>
    /// using LiteDB's external/logical reference system
    /// ID of the related AppFormData document 'form entry'
    /// </summary>
    [BsonField("formDataId")]
    public required ObjectId FormDataId { get; set; }

    /// <summary>
    /// Defaults to SetValue when no action is given.
    /// </summary>
    [BsonField("action")]
    public ActionType Action { get; set; } = ActionType.SetValue;
}
