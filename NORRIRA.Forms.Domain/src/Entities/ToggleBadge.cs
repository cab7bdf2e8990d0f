namespace NORRIRA.Forms.Domain.Entities;

/// <summary>
/// Holds a toggle state's badge name and color. FormToggleField outputs only the Name.
/// </summary>
public class ToggleBadge()
{
    public string? Name { get; set; }
    public string? Color { get; set; }
}
