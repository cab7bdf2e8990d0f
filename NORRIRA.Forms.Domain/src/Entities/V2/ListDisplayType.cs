/*
 * Enumerates ways a list of choices is displayed: dropdown, checkbox, radio or segment.
 */
namespace NORRIRA.Forms.Domain.Entities.V2;

public enum ListDisplayType
{
    Dropdown,
    Checkbox,
    Radio,
    Segment
}
