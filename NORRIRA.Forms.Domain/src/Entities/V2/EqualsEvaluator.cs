/*
 * Compares a field's value with the condition's value by their string forms.
 */
namespace NORRIRA.Forms.Domain.Entities.V2;

public class EqualsEvaluator : IRuleEvaluator
{
    public bool Evaluate(RuleCondition condition, Dictionary<string, object?> formData)
    {
        if (!formData.TryGetValue(condition.FieldId!, out var fieldValue))
            return false;

        // Example: 5 and "5" are equal, since both give "5". A null field value gives null and
        // does not match.
        return fieldValue?.ToString() == condition.Value!.ToString();
    }
}
