/*
 * Action kinds numbered 0 to 10, where Hidden shares Hide's value (2) and Show shares Visible's
 * (4).
 */
namespace NORRIRA.Forms.Shared.Enums;

public enum ActionType
{
    None = 0,
    Optional,
    Hide,
    Required,
    Hidden = Hide,
    Visible = 4,
    Show = Visible,
    Ignore = 5,
    Stop = 6,
    SetValue = 7,
    Enable = 8,
    Disable = 9,
    Submit = 10
}
