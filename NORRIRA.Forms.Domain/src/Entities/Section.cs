/*
 * Groups fields inside a page and turns their values into a dictionary nested under the section
 * id. With HasMultiple set, the instances stored through AddInstance supply the values and the
 * value passed to GenerateDictionary is ignored. Otherwise that passed value supplies them.
 */
namespace NORRIRA.Forms.Domain.Entities;

public class Section : ViewItem
{
    public List<ViewItem> Fields { get; set; } = [];
    public required string Label { get; set; }
    public string? Placeholder { get; set; }

    public required int Order { get; set; } 
    public bool IsRequired { get; set; }
    
    public bool HasMultiple { get; set; }
    /// <summary>
    /// Filled only through AddInstance and read only by GenerateDictionary. It has no public
    /// getter.
    /// </summary>
    private readonly List<Dictionary<string, object?>> _instances = [];

    public Section AddField(FormField field)
    {
        Fields.Add(field);
        return this;
    }

    public void AddInstance(Dictionary<string, object?> values)
    {
        if (!HasMultiple)
        {
            throw new InvalidOperationException("Multiple instances are not allowed for this section.");
        }

        _instances.Add(values);
    }
    
    public override Dictionary<string, object?> GenerateDictionary(object? value)
    {
        if (HasMultiple)
        {
            // With no stored instances the result maps the section id to an empty list.
            var instanceDicts = new List<Dictionary<string, object?>>();
        
            foreach (var instance in _instances)
            {
                var instanceDict = new Dictionary<string, object?>();
        
                foreach (var item in Fields)
                {
                    // A missing key leaves valueRaw null, so the field falls back to its own
                    // preloaded data or throws.
                    instance.TryGetValue(item.Id, out var valueRaw);
                    // Each field returns its own one-entry dictionary. An instance {"name":"A"}
                    // therefore becomes {"name": {"name":"A"}}, and the section returns
                    // {sectionId: [that]}.
                    instanceDict[item.Id] = item.GenerateDictionary(valueRaw);
                }
        
                instanceDicts.Add(instanceDict);
            }
        
            return new Dictionary<string, object?>
            {
                { Id, instanceDicts }
            };
        }
        else
        {
            var dict = new Dictionary<string, object?>();
            
            // A value that is not a dictionary, including null, yields an empty dictionary. In
            // that case the fields are not asked for values, not even from preloaded data.
            if (value is not Dictionary<string, object?> instanceAsDict)
                return new Dictionary<string, object?>
                {
                    { Id, dict }
                };
            
            foreach (var item in Fields)
            {
                instanceAsDict.TryGetValue(item.Id, out var valueRaw);
                dict[item.Id] = item.GenerateDictionary(valueRaw);
            }
            
            return new Dictionary<string, object?>
            {
                { Id, dict }
            };
        }
    }
}
