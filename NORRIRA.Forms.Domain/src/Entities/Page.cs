/*
 * Models a page of the first form model, with id, title, description, order, an optional
 * dependency and an ordered list of view items.
 */
using System.Text.Json.Serialization;

namespace NORRIRA.Forms.Domain.Entities;

public class Page : ViewItemVisibility
{
    public required string Id { get; set; }
    public required string Title { get; set; }
    public required string Description { get; set; }

    public int Order { get; set; }
    public Dependency? Dependency { get; set; }
    
    public List<ViewItem> ViewItems { get; set; } = [];

    public Page AddField(ViewItem field)
    {
        // Accepts any FormField subtype. A Section is not a FormField, so passing one here throws
        // and it must go through AddSection.
        switch (field)
        {
            case FormField:
                ViewItems.Add(field);
                return this;
            default:
                throw new Exception("Only FormField types allowed");
        }
    }
    
    public Page AddSection(ViewItem section)
    {
        // Accepts only Section instances. Both add methods append to the same ViewItems list, so
        // items keep the order in which they were added.
        switch (section)
        {
            case Section:
                ViewItems.Add(section);
                return this;
            default:
                throw new Exception("Only Sections types allowed");
        }
    }
}
