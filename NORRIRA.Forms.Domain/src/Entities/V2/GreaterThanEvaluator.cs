/*
 * Checks whether a field's value is numerically greater than the condition's value.
 */
namespace NORRIRA.Forms.Domain.Entities.V2;

public class GreaterThanEvaluator : IRuleEvaluator
{
    public bool Evaluate(RuleCondition condition, Dictionary<string, object?> formData)
    {
        if (!formData.TryGetValue(condition.FieldId!, out var fieldValue))
            return false;

        // Both sides are parsed as decimal from their strings in the current culture. For example,
        // "10" against 9 is true, while a missing, null or non-numeric value gives false.
        return decimal.TryParse(fieldValue?.ToString(), out var fieldNum) &&
               decimal.TryParse(condition.Value!.ToString(), out var conditionNum) &&
               fieldNum > conditionNum;
    }
}
