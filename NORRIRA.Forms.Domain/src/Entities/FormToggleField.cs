/*
 * Defines a boolean field whose output is the name of its on or off badge, not the boolean itself.
 */
namespace NORRIRA.Forms.Domain.Entities;

public class FormToggleField : FormField
{
    public ToggleBadge? OnBadge { get; set; }
    public ToggleBadge? OffBadge { get; set; }

    public override Dictionary<string, object?> GenerateDictionary(object? value)
    {
        var fieldValue = value ?? PreloadedData.GetValueOrDefault(Id);
        if (fieldValue is not bool boolValue)
        {
            throw new ArgumentException("Value must be a boolean.");
        }

        // true maps to OnBadge.Name and false to OffBadge.Name, so the badge chosen must not be
        // null.
        return new Dictionary<string, object?>
        {
            { Id, boolValue ? OnBadge!.Name : OffBadge!.Name }
        };
    }
}
