/*
 * List kinds where None is 0, Dropdown 1, CheckBox 2 and Radio 3.
 */
namespace NORRIRA.Forms.Shared.Enums;

public enum ListType
{
    None = 0,
    Dropdown,
    CheckBox,
    Radio
}
