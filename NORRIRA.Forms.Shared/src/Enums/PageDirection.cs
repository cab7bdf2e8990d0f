namespace NORRIRA.Forms.Shared.Enums;

/// <summary>
/// The direction of a page step; Next and Previous name the same values as Forward and Backward.
/// </summary>
public enum PageDirection
{
    Forward = 0,
    Backward,
    Next = Forward,
    Previous = Backward,
}
