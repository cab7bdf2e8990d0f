namespace NORRIRA.Forms.Shared.Enums;

/// <summary>
/// Values count up from None = 0, so reordering or inserting members changes stored numbers.
/// </summary>
public enum ActionType
{
    None = 0,
    Optional,
    Hide,
    Required,
    Hidden = Hide,
    Visible,
    Show = Visible,
    Ignore,
    Stop,
    SetValue,
    Enable,
    Disable,
    Submit
}
