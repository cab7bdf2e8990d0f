using MediatR;
using NORRIRA.Forms.Mobile.Application.UseCases.app.PushNotifications.Commands;

namespace NORRIRA.Forms.Mobile.Application.Common.Services
{
    /// <summary>
    /// Stores every push notice received on the device.
    /// </summary>
    public class NORRIRANotificationService(ISender sender) : IPushNotificationService
    {
        public Task OnMessageReceived(string message) => sender.Send(new StorePushNotificationMessage { Message = message });
    }
}
