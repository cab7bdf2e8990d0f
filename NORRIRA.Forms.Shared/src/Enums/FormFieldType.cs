/*
 * Four field kinds after None, numbered from Text (1) to TextArea (4).
 */
namespace NORRIRA.Forms.Shared.Enums;

public enum FormFieldType
{
    None = 0,
    Text,
    Number,
    DropDown,
    TextArea
}
