/*
 * Combines conditions under one operator. DependencyEvaluator treats any operator other than AND
 * as OR.
 */
namespace NORRIRA.Forms.Domain.Entities.V2;

public class RuleConditionGroup
{
    public LogicalOperator Operator { get; set; } // AND/OR
    public List<RuleCondition> Conditions { get; set; } = [];
}
