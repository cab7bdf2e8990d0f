/*
 * Parameterless query for the number of stored push notification records.
 */
using MediatR;

namespace NORRIRA.Forms.Mobile.Application.UseCases.app.PushNotifications.Queries
{
    public class GetPendingNotificationsCount : IRequest<int>
    {
        public GetPendingNotificationsCount()
        {
        }
    }
}
