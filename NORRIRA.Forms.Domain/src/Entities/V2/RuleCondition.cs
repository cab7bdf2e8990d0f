/*
 * Pairs a form field id with a named comparison and the value to compare.
 */
namespace NORRIRA.Forms.Domain.Entities.V2;

public class RuleCondition
{
    public string? FieldId { get; set; }
    public string? Comparison { get; set; } // Equals, GreaterThan, LessThan
    public object? Value { get; set; }
}
