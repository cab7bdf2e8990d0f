/*
 * Parses a compact filter string and either checks it against a form's data or hands its parts to
 * a query builder. A filter is a list of groups split on "::", and each group is a "~"-separated
 * field, operator and expected value, optionally preceded by a condition type of 1 or 2. The check
 * methods find each field in the Form's pages to get a value path. They read that value from the
 * data source, ask the action handler whether the item is ignored or hidden, and compare the value
 * through ApplyFilter. The async and sync check methods share the same rules for combining groups.
 */
using System.Linq.Expressions;
using System.Reflection;
using System.Text.RegularExpressions;
using NORRIRA.Forms.Domain.Entities;
using NORRIRA.Forms.Interface.Adapter.Interfaces;
using NORRIRA.Forms.Shared.Enums;

namespace NORRIRA.Forms.Domain.Common.Expressions;

public static class ExpressionBuilder
{
    private const string GroupSeparator = "::";
    private const string Separator = "~";

    /// <summary>
    /// Maps each group to a pair of its field id and the full group text. Because Tuple compares by
    /// value, a repeated identical group is kept once, while the same field in two different groups
    /// gives two entries.
    /// </summary>
    public static HashSet<Tuple<string, string>> GetFilterItems(string filter)
    {
        HashSet<Tuple<string, string>> filterItems = [];
        var groups = filter.Split(GroupSeparator, StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
        foreach (var group in groups)
        {
            var elements = group.Split(Separator);

            // A prefix counts only when the group has at least four parts and the first is exactly
            // "1" or "2". For example, "1~P.15~eq~X" gives index 1 (field P.15), while
            // "P.15~eq~IOF" gives index 0. Each group needs at least three parts from that index
            // on, or the element lookups go past the array.
            int i = elements.Length >= 4 ? elements[0] == "1" || elements[0] == "2" ? 1 : 0 : 0;
            filterItems.Add(new Tuple<string, string>(elements[i], group));
        }

        return filterItems;
    }

    /// <summary>
    /// Forwards every group, in filter order, to the query builder as field, upper-cased operator
    /// and raw value.
    /// </summary>
    public static void BuildQueryExpression(string filter, Form dataForm, IQueryExpressionBuilder queryExpressionBuilder)
    {
        // P.15~eq~IOF / O.6~gt~0 :: 1~P.15~eq~Control Risk Selfassessment
        var groups = filter.Split(GroupSeparator, StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);

        foreach (var group in groups)
        {
            var elements = group.Split(Separator);

            int i = elements.Length >= 4 ? elements[0] == "1" || elements[0] == "2" ? 1 : 0 : 0;

            var field = elements[i];          // "P.15"
            var operatorType = elements[i + 1].ToUpper(); // "eq"
            var expectedValue = elements[i + 2];          // "Control Risk Selfassessment"

            var viewItem = ResolvePropertyType(field, dataForm);

            // The 1/2 condition type is skipped and not passed on, so how groups combine is left
            // to the builder.
            queryExpressionBuilder.BuildQuery(field, operatorType, expectedValue);

        }
    }

    /// <summary>
    /// Awaits the action handler for each group and otherwise follows the same rules as
    /// ValidateExpression.
    /// </summary>
    public static async Task<bool> ValidateExpressionAsync(
        string filter,
        Form dataForm,
        IDataSource dataSource, 
        Func<string, Task<ActionType>> actionHandler)
    {
        var result = false;
        var groups = filter.Split(GroupSeparator, StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);

        foreach (var group in groups)
        {
            var elements = group.Split(Separator);

            int i = elements.Length >= 4 ? elements[0] == "1" || elements[0] == "2" ? 1 : 0 : 0;

            // The condition type defaults to "1" when no valid prefix is present, so a filter with
            // no prefixes acts as a list in which every group must match.
            var conditionType = elements.Length >= 4 ? elements[0] == "1" || elements[0] == "2" ? elements[0] : "1" : "1";

            var field = elements[i];               // "P.14"
            var operatorType = elements[i + 1].ToUpper();      // "eq"
            var expectedValue = elements[i + 2];               // "Control Risk Selfassessment"

            var viewItem = ResolvePropertyType(field, dataForm);

            // An id that matches no top-level field or section field stops the whole check with an
            // exception rather than counting as false.
            if (viewItem == null)
                throw new Exception($"The field {field} could not be resolved.");

            var fieldValue = dataSource.GetValue(viewItem.FullIdPath);

            // An Ignore or Hidden item makes the whole expression false at once, even if earlier
            // groups already matched.
            if (ActionExpression.ShouldIgnore(await actionHandler.Invoke(viewItem.ViewItem.Id)))
            {
                return false;
            }

            var validationResult = ApplyFilter(fieldValue, operatorType, expectedValue!);

            // Type 1 groups must all pass: a failure returns false immediately and a pass only
            // marks the result true. Type 2 groups short-circuit the other way: a pass returns
            // true, and a failure leaves the result as it was. Example: "2~A~eq~x :: 1~B~eq~y"
            // returns true when A is not x and B is y, and returns false when both fail.
            if (conditionType == "1")
            {
                if (!validationResult)
                {
                    return false;
                }

                result = true;
            }
            else if (conditionType == "2")
            {
                if (validationResult)
                {
                    return true;
                }
            }          
        }

        // An empty filter, or one whose groups are all failing type 2 groups, returns false.
        return result;
    }

    /// <summary>
    /// Extension form of the check on the filter string. With no handler supplied, every item is
    /// treated as ActionType.None, so nothing is skipped for being ignored or hidden.
    /// </summary>
    public static bool ValidateExpression(
        this string filter,
        Form dataForm,
        IDataSource dataSource,
        Func<string, ActionType> actionHandler = null)
    {
        var result = false;
        var groups = filter.Split(GroupSeparator, StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);

        foreach (var group in groups)
        {
            var elements = group.Split(Separator);

            int i = elements.Length >= 4 ? elements[0] == "1" || elements[0] == "2" ? 1 : 0 : 0;

            var conditionType = elements.Length >= 4 ? elements[0] == "1" || elements[0] == "2" ? elements[0] : "1" : "1";

            var field = elements[i];               // "P.14"
            var operatorType = elements[i + 1].ToUpper();      // "eq"
            var expectedValue = elements[i + 2];               // "Control Risk Selfassessment"

            var viewItem = ResolvePropertyType(field, dataForm);

            if (viewItem == null)
                throw new Exception($"The field {field} could not be resolved.");

            var fieldValue = dataSource.GetValue(viewItem.FullIdPath);

            if (ActionExpression.ShouldIgnore(actionHandler != null ? actionHandler.Invoke(viewItem.ViewItem.Id): ActionType.None))
            {
                return false;
            }

            var validationResult = ApplyFilter(fieldValue, operatorType, expectedValue!);

            if (conditionType == "1")
            {
                if (!validationResult)
                {
                    return false;
                }

                result = true;
            }
            else if (conditionType == "2")
            {
                if (validationResult)
                {
                    return true;
                }
            }          
        }

        return result;
    }


    /// <summary>
    /// A null field value fails every operator, including NEQ and NAN. The operator is upper-cased
    /// here as well, so the switch matches whatever case the caller passes.
    /// </summary>
    private static bool ApplyFilter(object fieldValue, string operatorType, string expectedValue)
    {
        if (fieldValue == null)
            return false;

        try
        {
            switch (operatorType.ToUpper())
            {
                // The four ordering operators parse both sides as decimal using the current
                // culture, and if either side fails to parse the result is false. Example: "12.5"
                // GT "10" is true, while "abc" GT "10" is false.
                case "GT":
                    if (decimal.TryParse(fieldValue.ToString(), out var gtValue) &&
                        decimal.TryParse(expectedValue, out var gtExpected))
                        return gtValue > gtExpected;
                    return false;

                case "LT":
                    if (decimal.TryParse(fieldValue.ToString(), out var ltValue) &&
                        decimal.TryParse(expectedValue, out var ltExpected))
                        return ltValue < ltExpected;
                    return false;

                case "GTE":
                    if (decimal.TryParse(fieldValue.ToString(), out var gteValue) &&
                        decimal.TryParse(expectedValue, out var gteExpected))
                        return gteValue >= gteExpected;
                    return false;

                case "LTE":
                    if (decimal.TryParse(fieldValue.ToString(), out var lteValue) &&
                        decimal.TryParse(expectedValue, out var lteExpected))
                        return lteValue <= lteExpected;
                    return false;

                case "EQ":
                    // List values match when any item equals the expected text, ignoring case. A
                    // plain string is not an IEnumerable<object>, because char is a value type, so
                    // strings fall through to the text comparison.
                    if (fieldValue is IEnumerable<object> enumerable)
                        return enumerable.Any(item =>
                            item.ToString().Equals(expectedValue, StringComparison.OrdinalIgnoreCase));
                    if (fieldValue is bool boolValue)
                    {
                        // Convert.ToBoolean accepts "true" or "false" in any case. Other text
                        // throws, and the catch turns that into false.
                        var expectedBool = Convert.ToBoolean(expectedValue);
                        return boolValue == expectedBool;
                    }
                    return string.Equals(fieldValue.ToString(), expectedValue, StringComparison.OrdinalIgnoreCase);

                case "NEQ":
                    // For lists, NEQ requires that no item equals the expected text, so an empty
                    // list passes.
                    if (fieldValue is IEnumerable<object> neqEnumerable)
                        return neqEnumerable.All(item =>
                            !item.ToString().Equals(expectedValue, StringComparison.OrdinalIgnoreCase));
                    if (fieldValue is bool neqBoolValue)
                    {
                        var expectedBool = Convert.ToBoolean(expectedValue);
                        return neqBoolValue != expectedBool;
                    }
                    return !string.Equals(fieldValue.ToString(), expectedValue, StringComparison.OrdinalIgnoreCase);

                case "REGEX":
                    // The expected value is used as a regular expression pattern, and an invalid
                    // pattern throws and ends as false.
                    return Regex.IsMatch(fieldValue.ToString(), expectedValue);

                case "ANY":
                    // The expected value is split on the literal text "[:]" and each part is
                    // compared exactly and case-sensitively to the field text. For example,
                    // "A[:]B" matches the field value B but not b.
                    return expectedValue.Split("[:]", StringSplitOptions.RemoveEmptyEntries).Any(x =>
                        x == fieldValue.ToString());

                case "NAN":
                    // NAN is the negation of ANY over the same split list.
                    return !expectedValue.Split("[:]", StringSplitOptions.RemoveEmptyEntries).Any(x =>
                        x == fieldValue.ToString());

                default:
                    return false; // Unsupported operator
            }
        }
        catch
        {
            // Any exception from parsing, conversion or the regex yields false for this condition
            // instead of propagating out of the check.
            return false; // Catch any runtime conversion or parse errors
        }
    }

    /// <summary>
    /// Walks a dot-separated property path over T by reflection, matching public instance property
    /// names case-insensitively. It returns the type of the last property, or null when any segment
    /// is missing; for example, "Address.City" returns the type of T.Address.City.
    /// </summary>
    private static Type? ResolvePropertyType<T>(string field)
    {
        Type? currentType = typeof(T);

        foreach (var part in field.Split('.'))
        {
            var property = currentType.GetProperty(part,
                BindingFlags.IgnoreCase | BindingFlags.Public | BindingFlags.Instance);

            if (property == null)
                return null;

            currentType = property.PropertyType;
        }

        return currentType;
    }

    /// <summary>
    /// Searches pages in order and returns the first match by case-insensitive id, checking only
    /// FormField items and the direct fields of a Section. A top-level field's path is its own id,
    /// while a field inside a section gets "sectionId.fieldId", which is the key passed to
    /// IDataSource.GetValue.
    /// </summary>
    private static ResolvedViewItem? ResolvePropertyType(string fieldId, Form dataForm)
    {
        
        foreach (var page in dataForm.Pages)
            foreach (var viewItem in page.ViewItems)
            {
                switch (viewItem)
                {
                    case FormField formField:
                        if (formField.Id.ToLower() == fieldId.ToLower())
                        {
                            return new ResolvedViewItem { ViewItem = formField, FullIdPath = formField.Id };
                        }
                        break;

                    case Section section:
                        foreach (var field in section.Fields)
                        {
                            if (field.Id.ToLower() == fieldId.ToLower())
                            {
                                return new ResolvedViewItem { ViewItem = field, FullIdPath = section.Id + "." + field.Id };

                            }
                        }
                        break;
                }
            }

        return null;
    }
    
}
