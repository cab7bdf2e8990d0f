/*
 * Holds two values, and Hide is 0, so an unset value means Hide.
 */
namespace NORRIRA.Forms.Shared.Enums;

public enum DependencyActionType
{
    Hide = 0,
    Show,
}
