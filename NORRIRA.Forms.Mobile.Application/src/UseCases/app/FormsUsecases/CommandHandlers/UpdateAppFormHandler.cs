/*
 * Replaces a stored form definition with the one in an UpdateAppForm request, finding the stored
 * copy by its form id rather than by the incoming document id; the work runs synchronously and a
 * completed task is returned.
 */
using LiteDB;
using MediatR;
using NORRIRA.Forms.Mobile.Application.Common.Models;
using NORRIRA.Forms.Mobile.Application.Common;
using NORRIRA.Forms.Mobile.Application.UseCases.app.FormsUsecases.Commands;
using NORRIRA.Forms.Mobile.Domain.Entities;

namespace NORRIRA.Forms.Mobile.Application.UseCases.app.FormsUsecases.CommandHandlers
{
    public class UpdateAppFormHandler : IRequestHandler<UpdateAppForm>
    {
        private readonly IUnitOfWork unitOfWork;
        public UpdateAppFormHandler(IUnitOfWork unitOfWork)
        {
            this.unitOfWork = unitOfWork;
        }

        /// <summary>
        /// Writes the given form over the stored form with the same form id; the Update result is
        /// discarded.
        /// </summary>
        public Task Handle(UpdateAppForm request, CancellationToken cancellationToken)
        {
            IRepository<AppForm> appFormRepo = unitOfWork.GetRepository<AppForm>();
            AppForm stored = appFormRepo.Single(Query.EQ(BsonFieldHelper.GetBsonFieldName<AppForm>(x => x.FormId), request.FormId));
            // Copying the stored document id onto the incoming form makes Update overwrite that
            // stored document; with no match, the form keeps whatever Id it arrived with.
            if (stored != null) request.Form.Id = stored.Id;
            appFormRepo.Update(request.Form);

            return Task.CompletedTask;
        }
    }
}
