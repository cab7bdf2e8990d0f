/*
 * Base for page items, holding an id, element, field type, dependency and data preloaded for value
 * fallback. Subclasses override GenerateDictionary, which throws NotSupportedException otherwise.
 */
namespace NORRIRA.Forms.Domain.Entities;

using Newtonsoft.Json;
using Shared.Enums;


public class ViewItem : ViewItemVisibility
{
    public required string Id { get; set; }

    public string? Element { get; set; }
    public FieldType FieldType { get; set; }

    public Dependency? Dependency { get; set; }
    
    [JsonIgnore]
    protected Dictionary<string, object?> PreloadedData { get; private set; } = new();

    public virtual Dictionary<string, object?> GenerateDictionary(object? value)
    {
        throw new NotSupportedException();
    }
    
    /// <summary>
    /// Keeps the caller's dictionary itself, and only if it contains this item's Id. Otherwise the
    /// existing data stays.
    /// </summary>
    public void PreloadData(Dictionary<string, object?> data)
    {
        if (data == null) return;

        if (data.ContainsKey(Id))
        {
            PreloadedData = data;
        }
    }
    
    /// <summary>
    /// Copies each entry into the current dictionary, overwriting matching keys. After PreloadData
    /// this writes into the caller's own dictionary.
    /// </summary>
    public void UpdateData(Dictionary<string, object?> data)
    {
        if (data == null) return;

        foreach (var (key, value) in data)
        {
            PreloadedData[key] = value;
        }
    }
}
