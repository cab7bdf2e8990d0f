/*
 * Extends the base form field with a MIME type for uploaded files.
 */
namespace NORRIRA.Forms.Domain.Entities;

public class FormFileField : FormField
{
    public MimeType MimeType { get; set; }
}
