/*
 * Saves a batch of AppForm definitions. When the repository reports that at least one was added,
 * it publishes a FormAddedEvent for MediatR notification handlers. A null batch returns without
 * adding or publishing anything.
 */
using MediatR;
using NORRIRA.Forms.Mobile.Domain.Entities;
using NORRIRA.Forms.Mobile.Application.Common;
using NORRIRA.Forms.Mobile.Application.Notifications;
using System.ComponentModel.DataAnnotations;

namespace NORRIRA.Forms.Mobile.Application.UseCases.app.FormsUsecases.Commands
{
    public class StoreForms : IRequest
    {
        public IEnumerable<AppForm> Forms { get; set; }

        internal class StoreFormsHandler : IRequestHandler<StoreForms>
        {
            private readonly IUnitOfWork _unitOfWork;
            private readonly IPublisher _publisher;
            public StoreFormsHandler(IUnitOfWork unitOfWork, IPublisher publisher)
            {
                _unitOfWork = unitOfWork;
                _publisher = publisher;
            }

            public async Task Handle(StoreForms request, CancellationToken cancellationToken)
            {
                IRepository<AppForm> repository = _unitOfWork.GetRepository<AppForm>(false);

                if (request.Forms == null) return;

                // Add returns a count, and zero means no event is sent. The event carries
                // request.Forms exactly as given, not only the rows that were counted.
                if (repository.Add(request.Forms) > 0) 
                {
                    await _publisher.Publish(new FormAddedEvent(request.Forms));
                }
            }
        }
    }
}
