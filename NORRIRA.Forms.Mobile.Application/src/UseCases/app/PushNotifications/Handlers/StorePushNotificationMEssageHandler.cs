/*
 * Saves an incoming push notification message as a new PushNotificationData record, which
 * GetPendingNotificationsCountHandler then counts.
 */
using LiteDB;
using MediatR;
using System;
using System.Net.NetworkInformation;
using System.Threading;
using System.Threading.Tasks;
using NORRIRA.Forms.Mobile.Application.Common;
using NORRIRA.Forms.Mobile.Application.Common.Extensions;
using NORRIRA.Forms.Mobile.Application.Common.Models;
using NORRIRA.Forms.Mobile.Application.UseCases.app.FormsUsecases.Queries;
using NORRIRA.Forms.Mobile.Application.UseCases.app.PushNotifications.Commands;
using NORRIRA.Forms.Mobile.Application.UseCases.app.PushNotifications.Queries;
using NORRIRA.Forms.Mobile.Domain.Entities;



namespace NORRIRA.Forms.Mobile.Application.UseCases.app.PushNotifications.Handlers
{
    public class StorePushNotificationMessageHandler : IRequestHandler<StorePushNotificationMessage>
    {
        private IUnitOfWork unitOfWork;
        public StorePushNotificationMessageHandler(IUnitOfWork unitOfWork)
        {
            this.unitOfWork = unitOfWork;
        }

        public Task Handle(StorePushNotificationMessage request, CancellationToken cancellationToken)
        {
            IRepository<PushNotificationData> repository = unitOfWork.GetRepository<PushNotificationData>(false);

            PushNotificationData data = new PushNotificationData()
            {
                TimeStamp = DateTime.Now,
                NotificationType = IXRAREX.TACT.Infrastructure.MessagePriorityType.Immediate,
                Message = request.Message,
            };
            
            // No check for an equal message is made, so storing the same text twice creates two
            // records and raises the count by two.
            repository.Add(data);
            
            return Task.CompletedTask;
        }
    }
}
