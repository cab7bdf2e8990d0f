namespace NORRIRA.Forms.Domain.Entities.V2;

public class FormVariant
{
    public string VariantId { get; set; } = Guid.NewGuid().ToString();
    /// <summary>
    /// Keyed by field id; the value replaces that field's label.
    /// </summary>
    public Dictionary<string, string> LabelOverrides { get; set; } = []; // field.id -> new label
    public List<FormPage> AdditionalPages { get; set; } = []; // new pages to append
    public List<FormElement> AdditionalElements { get; set; } = []; // injected elements (spacers, notes, etc.)
    /// <summary>
    /// Keyed per page; each list gives an element order for that page.
    /// </summary>
    public Dictionary<string, List<string>> ElementOrderChanges { get; set; } = []; // page-level element order overrides
}
