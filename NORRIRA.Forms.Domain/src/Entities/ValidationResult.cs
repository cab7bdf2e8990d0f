/*
 * Reports one validation error, optionally located by page, section and field ids.
 */
namespace NORRIRA.Forms.Domain.Entities;

public class ValidationResult
{
    public string? PageId { get; set; }
    public string? SectionId { get; set; }
    
    public string? FormFieldId { get; set; }
    public required string Error { get; set; }
}
