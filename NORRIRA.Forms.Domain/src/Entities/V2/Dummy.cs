/*
 * Holds a form's name and pages. It counts as a variant whenever SourceFormId has a value.
 */
using System;
using System.Collections.Generic;

namespace NORRIRA.Forms.Domain.Entities.V2;

public class Dummy
{
    public string Name { get; set; }
    public List<FormPage> Pages { get; set; } = [];
    public bool IsVariant => SourceFormId.HasValue;
    public Guid? SourceFormId { get; set; }
}
