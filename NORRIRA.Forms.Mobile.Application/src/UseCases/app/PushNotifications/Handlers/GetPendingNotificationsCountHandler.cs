/*
 * Counts the stored push notification records and returns that number. No filter on type, message
 * or time stamp is applied, so every record that StorePushNotificationMessageHandler or any other
 * writer has added and not removed is counted.
 */
using MediatR;
using System;
using System.Reflection.Metadata;
using System.Threading;
using System.Threading.Tasks;
using NORRIRA.Forms.Mobile.Application.Common;
using NORRIRA.Forms.Mobile.Application.UseCases.app.FormsUsecases.Queries;
using NORRIRA.Forms.Mobile.Application.UseCases.app.PushNotifications.Queries;
using NORRIRA.Forms.Mobile.Domain.Entities;

namespace NORRIRA.Forms.Mobile.Application.UseCases.app.PushNotifications.Handlers
{
    public class GetPendingNotificationsCountHandler : IRequestHandler<GetPendingNotificationsCount, int>
    {
        private IUnitOfWork unitOfWork;
        public GetPendingNotificationsCountHandler(IUnitOfWork unitOfWork)
        {
            this.unitOfWork = unitOfWork;
        }
        public Task<int> Handle(GetPendingNotificationsCount request, CancellationToken cancellationToken)
        {
            IRepository<PushNotificationData> repository = unitOfWork.GetRepository<PushNotificationData>(false);

            // Count runs synchronously, and its result is wrapped in a completed task.
            return Task.FromResult(repository.Count());
        }
    }
}
