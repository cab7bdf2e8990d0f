/*
 * Enumerates AND and OR, the two operators for combining conditions.
 */
namespace NORRIRA.Forms.Domain.Entities.V2;

public enum LogicalOperator
{
    AND,
    OR
}
