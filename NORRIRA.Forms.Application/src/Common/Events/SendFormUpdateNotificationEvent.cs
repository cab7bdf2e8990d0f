/*
 * Carries what the form-update notification handler sends: form name, old and new version, id and
 * organisation, fixed at construction in read-only properties.
 */
using LANBERO.Domain.Common;

namespace NORRIRA.Forms.Application.Common.Events;

public class SendFormUpdateNotificationEvent(string formName, int oldVersion, int formVersion, Guid formId, string organisation) : IntegrationEvent
{
    public string FormName { get; } = formName;
    public int OldVersion { get; } = oldVersion;
    public int FormVersion { get; } = formVersion;
    public Guid FormId { get; } = formId;
    public string Organisation { get; } = organisation;
}
