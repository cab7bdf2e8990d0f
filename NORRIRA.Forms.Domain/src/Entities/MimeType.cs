using System.ComponentModel.DataAnnotations;

namespace NORRIRA.Forms.Domain.Entities;

/// <summary>
/// The Display names hold accept patterns in MIME wildcard form.
/// </summary>
public enum MimeType
{
    [Display(Name = "image/*")] Image,

    [Display(Name = "application/*,text/*")]
    Document
}
