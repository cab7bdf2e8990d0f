/*
 * Defines the base input field of the first form model, with label, order, required flag and
 * validation rules added fluently. GenerateDictionary returns a one-entry dictionary from the
 * field id to its value.
 */
using System.Text.Json.Serialization;
using NORRIRA.Forms.Shared.Enums;

namespace NORRIRA.Forms.Domain.Entities;

public class FormField : ViewItem
{
    public required string Label { get; set; }
    public string? Placeholder { get; set; }

    public int Order { get; set; }
    public bool IsRequired { get; set; }
    
    public List<IValidation> ValidationsOld { get; set; } = [];
    public List<ValidationRule> Validations { get; set; } = [];
    
    public FormField AddValidationRule(ValidationRule validationRule)
    {
        Validations.Add(validationRule);
        return this;
    }

    public override Dictionary<string, object?> GenerateDictionary(object? value)
    {
        // A null value falls back to PreloadedData under this field's Id. If neither holds an int
        // or string, the check below throws.
        var fieldValue = value ?? PreloadedData.GetValueOrDefault(Id);
        if (fieldValue is not (int or string))
        {
            throw new ArgumentException("Value must be a number.");
        }
        
        return new Dictionary<string, object?>
        {
            { Id, fieldValue }
        };
    }
}
