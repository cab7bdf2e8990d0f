/*
 * Enumerates how a field is presented: visible, hidden, read-only or disabled.
 */
namespace NORRIRA.Forms.Domain.Entities.V2;

public enum FieldState
{
    Visible,
    Hidden,
    ReadOnly,
    Disabled
}
