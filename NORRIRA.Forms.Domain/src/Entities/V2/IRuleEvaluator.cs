/*
 * Declares a check of one RuleCondition against form data keyed by string.
 */
namespace NORRIRA.Forms.Domain.Entities.V2;

public interface IRuleEvaluator
{
	bool Evaluate(RuleCondition condition, Dictionary<string, object> formData);
}
