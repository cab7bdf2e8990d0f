/*
 * Defines an immutable domain event carrying an updated form's name, version and id.
 */
using LANBERO.Domain.Common;

namespace NORRIRA.Forms.Application.Common.Events;

public record FormUpdatedEvent(string FormName, long FormVersion, Guid FormId) : DomainEvent
{
}
