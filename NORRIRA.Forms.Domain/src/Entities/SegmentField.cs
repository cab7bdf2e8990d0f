/*
 * Defines a segment-control field that selects one string among options, with disabled options, a
 * default and a badge flag. The constructor sets FieldType to SegmentControl. GenerateDictionary
 * maps the field id to the selected string.
 */
using System.Text.Json.Serialization;
using NORRIRA.Forms.Shared.Enums;
namespace NORRIRA.Forms.Domain.Entities;

public class SegmentField : FormField
{
    public List<string> Options { get; set; } = [];
    public List<string> DisabledOptions { get; set; } = [];
    public bool IsBadge {get; set;}
    public string? DefaultOption { get; set; } = null;
        
    public SegmentField()
    {
        FieldType = FieldType.SegmentControl;
    }

    public SegmentField SetOptions(List<string> options)
    {
        // Keeps the caller's list instance rather than a copy.
        Options = options;
        return this;
    }

    public SegmentField SetDefaultOption(string defaultOption)
    {
        DefaultOption = defaultOption;
        return this;
    }

    public SegmentField DisableOption(string option)
    {
        // Appends without checking for duplicates or whether the option is in Options.
        DisabledOptions.Add(option);
        return this;
    }

    public override Dictionary<string, object?> GenerateDictionary(object? value)
    {
        // Falls back to preloaded data under Id. The string is not checked against Options or
        // DisabledOptions.
        var fieldValue = value ?? PreloadedData.GetValueOrDefault(Id);
        if (fieldValue is not string)
        {
            throw new ArgumentException("Value must be a string representing the selected item.");
        }
        
        return new Dictionary<string, object?>
        {

            { Id, fieldValue }
        };
    }
}
