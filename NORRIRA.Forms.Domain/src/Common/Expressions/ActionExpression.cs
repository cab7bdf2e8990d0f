/*
 * Reports whether an action type is Ignore or Hidden, the two values that end expression checks
 * with false.
 */
using NORRIRA.Forms.Shared.Enums;

namespace NORRIRA.Forms.Domain.Common.Expressions;

public static class ActionExpression
{
    public static bool ShouldIgnore(this ActionType actionType)
    {
        return actionType == ActionType.Ignore || actionType == ActionType.Hidden;
    }
}
