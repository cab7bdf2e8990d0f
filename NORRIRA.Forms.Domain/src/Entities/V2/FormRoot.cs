/*
 * Defines the V2 element hierarchy stored in MongoDB: an abstract FormElement root with label,
 * order, validations and dependencies, and field kinds for input, toggle, list, range list and
 * file entry. BsonDiscriminator marks FormElement as the root class, so stored documents record
 * their type. BsonKnownTypes registers FormField and FormSection for deserialization. Each element
 * gets a new Guid ElementId when created.
 */
using MongoDB.Bson;
using MongoDB.Bson.Serialization.Attributes;

namespace NORRIRA.Forms.Domain.Entities.V2;

[BsonDiscriminator(RootClass = true)]
[BsonKnownTypes(typeof(FormField), typeof(FormSection))]
public abstract class FormElement
{
    public Guid ElementId { get; set; } = Guid.NewGuid();
    public string? Label { get; set; }
    public int Order { get; set; }
    public List<ValidationRule> Validations { get; set; }  = [];
    public List<DependencyRule> Dependencies { get; set; }  = [];
}

public abstract class FormField : FormElement
{
    public Guid Id { get; set; } = Guid.NewGuid();
    public string Label { get; set; }
    public string Description { get; set; }
    public FieldState State  { get; set; }
    /// <summary>
    /// Typed as object so that any field kind can carry a default; it is null unless set.
    /// </summary>
    public Object? DefaultValue { get; set; } = null;
    public List<DependencyRule> Dependencies { get; set; }  = [];
    public List<ValidationRule> Validations { get; set; } = [];
}

public class InputField : FormField
{
    public InputType Type { get; set; }
}

public class ToggleField : FormField
{
    /// <summary>
    /// A new toggle shows "On" in Green and "Off" in Red until these are overridden.
    /// </summary>
    public string OnLabel { get; set; } = "On";
    public string OffLabel { get; set; } = "Off";

    public string OnColor { get; set; } = "Green";
    public string OffColor { get; set; } = "Red";
}

public class ListField : FormField // Dropdown, RadioGroup, SelectionGrid
{
    public List<ListItem> Items { get; set; } = [];
    public ListDisplayType DisplayType { get; set; }
    public bool AllowManualEntry { get; set; }

    /// <summary>
    /// Keeps the stored Value apart from the displayed Label; both start as empty strings.
    /// </summary>
    public class ListItem
    {
        public string Value { get; set; } = string.Empty;
        public string Label { get; set; } = string.Empty;
    }
}

public class RangeListField : FormField
{
    public List<RangeItem> Ranges { get; set; } = [];
    public bool IsInfinite { get; set; }

    public class RangeItem
    {
        public int Min { get; set; }
        public int Max { get; set; }
        public int Default { get; set; }
    }
}

public class FileField : FormField
{
    public bool AllowMultiple { get; set; }
    public List<string> AllowedFileTypes { get; set; } = [];
    /// <summary>
    /// The size limit starts at 5 for a new file field.
    /// </summary>
    public int MaxFileSizeMB { get; set; } = 5;
}
