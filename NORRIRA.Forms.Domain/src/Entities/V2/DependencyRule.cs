/*
 * Names a target element, the state to apply and the condition groups that trigger it.
 */
namespace NORRIRA.Forms.Domain.Entities.V2;

public class DependencyRule
{
    public Guid TargetId { get; set; }
    public DependencyState State { get; set; }
    public List<RuleConditionGroup> ConditionGroups { get; set; } = [];
}
