/*
 * Defines a field that offers string options, with an optional default, disabled options and a
 * list type, all set fluently. GenerateDictionary maps the field id to the selected option.
 */
using System.Text.Json.Serialization;
using NORRIRA.Forms.Shared.Enums;

namespace NORRIRA.Forms.Domain.Entities;

public class FormOptionsField : FormField
{
    public List<string> Options { get; set; } = [];
    public string? DefaultOption { get; set; } = null;
    public List<string> DisabledOptions { get; set; } = [];
    public ListType ListType { get; set; }

    public FormOptionsField SetOptions(List<string> options)
    {
        // Keeps the caller's list instance, so later changes to that list show up here.
        Options = options;
        return this;
    }

    public FormOptionsField SetDefaultOption(string defaultOption)
    {
        DefaultOption = defaultOption;
        return this;
    }

    public FormOptionsField DisableOption(string option)
    {
        // Appends without checking for duplicates or whether the option is in Options.
        DisabledOptions.Add(option);
        return this;
    }
    
    public override Dictionary<string, object?> GenerateDictionary(object? value)
    {
        // Falls back to preloaded data. Only a string is accepted, and it is not checked against
        // Options or DisabledOptions.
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
