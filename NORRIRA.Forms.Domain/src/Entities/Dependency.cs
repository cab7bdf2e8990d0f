/*
 * Holds the action a page or view item takes, plus a condition string.
 */
namespace NORRIRA.Forms.Domain.Entities;

using Shared.Enums;

public class Dependency
{
    public required ActionType Action { get; init; }
    public string Condition { get; init; }
}
