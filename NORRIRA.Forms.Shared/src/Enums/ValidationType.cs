/*
 * Validation rule kinds where Required is 0, so an unset value means Required.
 */
namespace NORRIRA.Forms.Shared.Enums;

public enum ValidationType
{
    Required = 0,
    MaxLength,
    MinLength,
    MinValue,
    MaxValue,
    MinDate,
    MaxDate,
    Regex,
}
