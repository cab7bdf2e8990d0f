/*
 * Works out an item's ActionType from the current data and checks whether a required item has a
 * value. The item's Visibility is the default. When it has a Dependency whose Condition
 * ExpressionBuilder.ValidateExpression accepts, Dependency.Action replaces that default.
 * IsDependencyValid builds on this and only inspects items that resolve to Required.
 */
using NORRIRA.Forms.Domain.Entities;
using NORRIRA.Forms.Interface.Adapter.Interfaces;
using NORRIRA.Forms.Shared.Enums;

namespace NORRIRA.Forms.Domain.Common.Expressions;

public static class ValidationExpression
{
    /// <summary>
    ///     processes action depending on dependency and action configuration
    /// </summary>
    public static ActionType GetActionType(string fieldId, Form dataForm, IDataSource dataSource, Func<string, ActionType> actionHandler = null)
    {
        return GetActionType(FieldExpressions.ResolvePropertyType(fieldId, dataForm), dataForm, dataSource, actionHandler);
    }

    private static ActionType GetActionType(ResolvedViewItem formInfo, Form dataForm, IDataSource dataSource, Func<string, ActionType> actionHandler = null)
    {
        // An unknown id counts as Optional, which also makes IsDependencyValid return true before
        // it would dereference the null lookup.
        if (formInfo == null)
            return ActionType.Optional;

        var action = formInfo.ViewItem.Visibility;

        // if dependency field is null, or the expression is invalid, act according to configuration, otherwise act according to action configuration.
        if (formInfo.ViewItem.Dependency != null)
            action = ExpressionBuilder.ValidateExpression(formInfo.ViewItem.Dependency.Condition, dataForm, dataSource, actionHandler)
                ? formInfo.ViewItem.Dependency.Action
                : action;

        return action;
    }

    /// <summary>
    ///     determines if the dependency is valid
    /// </summary>
    public static bool IsDependencyValid(string fieldId, Form dataForm, IDataSource dataSource, Func<string, ActionType> actionHandler = null)
    {
        var dependency = FieldExpressions.ResolvePropertyType(fieldId, dataForm);
        if (GetActionType(dependency, dataForm, dataSource, actionHandler) != ActionType.Required)
            return true;

        var value = dataSource.GetValue(dependency.FullIdPath);
        // Null, "" and whitespace-only strings such as "  " count as missing.
        if (value == null || (value is string stringValue && string.IsNullOrWhiteSpace(stringValue)))
            return false;

        // Empty arrays, lists, collections or dictionaries fail. Any other value, including 0 or
        // false, passes.
        if (value is Array { Length: 0 }
            || value is System.Collections.IList { Count: 0 }
            || value is System.Collections.ICollection { Count: 0 }
            || value is System.Collections.IDictionary { Count: 0 })
            return false;

        return true;
    }
}
