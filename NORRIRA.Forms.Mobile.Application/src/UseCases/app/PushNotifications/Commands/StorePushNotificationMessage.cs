/*
 * Request to store one push notification message text; it has no reply value.
 */
using MediatR;

namespace NORRIRA.Forms.Mobile.Application.UseCases.app.PushNotifications.Commands
{
    public class StorePushNotificationMessage : IRequest
    {
        public string Message { get; set; }
    }
}
