/*
 * Declares Dependencies in the V2 model as a type without members.
 */
namespace NORRIRA.Forms.Domain.Entities.V2;

public class Dependencies
{
}
