/*
 * Comparison operators where Equals is 0, so it is the default when unset.
 */
namespace NORRIRA.Forms.Shared.Enums;

public enum OperatorType
{
    Equals = 0,
    NotEquals,
    GreaterThan,
    LessThan,
    Any,
}
