/*
 * Finds a view item by id across every page of a Form, ignoring case, and returns the item with
 * the dotted path under which its value is stored. Top-level fields and sections match on their
 * own id. Fields inside a section match with a path of the form "sectionId.fieldId". The first
 * match in page order wins, and null means nothing matched.
 */
using NORRIRA.Forms.Domain.Entities;
using NORRIRA.Forms.Interface.Adapter.Interfaces;
using NORRIRA.Forms.Shared.Enums;

namespace NORRIRA.Forms.Domain.Common.Expressions;

public static class FieldExpressions
{
    internal static ResolvedViewItem ResolvePropertyType(string fieldId, Form dataForm)
    {
        foreach (var page in dataForm.Pages)
            foreach (var item in page.ViewItems)
            {
                if (item is FormField field)
                {
                    if (field.Id.ToLower() == fieldId.ToLower())
                        return new ResolvedViewItem { ViewItem = field, FullIdPath = field.Id };
                    // A field is never also tested as a section, so this skips the section checks
                    // below.
                    continue;
                }

                if (item is Section section)
                {
                    if (section.Id.ToLower() == fieldId.ToLower())
                        return new ResolvedViewItem { ViewItem = section, FullIdPath = section.Id };

                    // A field "City" inside section "Address" yields "Address.City", using the
                    // stored casing rather than the casing of fieldId.
                    foreach (var sectionField in section.Fields)
                        if (sectionField.Id.ToLower() == fieldId.ToLower())
                            return new ResolvedViewItem
                            {
                                ViewItem = sectionField,
                                FullIdPath = section.Id + "." + sectionField.Id
                            };
                }
            }

        return null;
    }
}

/// <summary>
/// FullIdPath is the key ValidationExpression passes to IDataSource.GetValue to read the item's
/// value.
/// </summary>
internal class ResolvedViewItem
{
    public ViewItem ViewItem { get; set; }
    public string FullIdPath { get; set; }
}
