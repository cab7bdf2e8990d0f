/*
 * A form field holding an ordered list of child fields, which starts empty; since children are
 * FormField, sections can contain sections.
 */
using System.Collections.Generic;
using System.Dynamic;

namespace NORRIRA.Forms.Domain.Entities.V2;

public class SectionField : FormField
{
    public List<FormField> Fields { get; set; } = new List<FormField>();
}
