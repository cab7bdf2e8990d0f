using MediatR;
using NORRIRA.Forms.Mobile.Domain.Entities;

namespace NORRIRA.Forms.Mobile.Application.Notifications
{
    /// <summary>
    /// Published after forms were stored on the device.
    /// </summary>
    public record FormAddedEvent(IEnumerable<AppForm> Forms) : INotification;
}
