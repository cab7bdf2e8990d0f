/*
 * Models a V2 page with a new Guid id by default, ordered elements, and page-level validation and
 * dependency rules.
 */
namespace NORRIRA.Forms.Domain.Entities.V2;

public class FormPage
{
    public Guid Id { get; set; } = Guid.NewGuid();
    public string? Title { get; set; }
    public string? Description { get; set; }
    public int Order { get; set; }
    public List<FormElement> Elements { get; set; } = [];
    public List<ValidationRule> Validations { get; set; } = [];
    public List<DependencyRule> Dependencies { get; set; } = [];
}
