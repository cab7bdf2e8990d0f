/*
 * Works out a dependency rule's resulting state from form data by checking its condition groups
 * with comparison evaluators looked up by name.
 */
namespace NORRIRA.Forms.Domain.Entities.V2;

public class DependencyEvaluator
{
    private readonly Dictionary<string, IRuleEvaluator> _evaluators;

    public DependencyEvaluator()
    {
        // Keys must match RuleCondition.Comparison exactly, because the dictionary uses the
        // default case-sensitive comparer.
        _evaluators = new Dictionary<string, IRuleEvaluator>
        {
            ["Equals"] = new EqualsEvaluator(),
            ["GreaterThan"] = new GreaterThanEvaluator(),
            ["LessThan"] = new LessThanEvaluator(),
            // Easily extendable: add new operators here
        };
    }

    public DependencyState Evaluate(DependencyRule rule, Dictionary<string, object?> formData)
    {
        foreach (var group in rule.ConditionGroups)
        {
            // An AND group starts true and an OR group starts false, so an empty AND group matches
            // and an empty OR group does not.
            var groupResult = group.Operator == LogicalOperator.AND;

            foreach (var condition in group.Conditions)
            {
                if (!_evaluators.TryGetValue(condition.Comparison!, out var evaluator))
                    throw new NotImplementedException($"Comparison {condition.Comparison} is not implemented.");

                // Every condition is evaluated with no short-circuit, so an unknown comparison
                // throws even after a false AND result.
                var result = evaluator.Evaluate(condition, formData);

                if (group.Operator == LogicalOperator.AND)
                    groupResult &= result;
                else
                    groupResult |= result;
            }

            // Example: for groups [AND(true,false), OR(false,true)], the second group matches and
            // rule.State is returned. If no group matches, the result is Optional.
            if (groupResult) // If any group matches, we trigger
                return rule.State;
        }

        return DependencyState.Optional; // Default fallback
    }
}
