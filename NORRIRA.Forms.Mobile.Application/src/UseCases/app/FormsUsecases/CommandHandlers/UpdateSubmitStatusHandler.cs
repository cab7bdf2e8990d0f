using LiteDB;
using MediatR;
using NORRIRA.Forms.Mobile.Application.Common;
using NORRIRA.Forms.Mobile.Application.UseCases.app.FormsUsecases.Commands;
using NORRIRA.Forms.Mobile.Domain.Entities;
using NORRIRA.Forms.Shared.Enums;

namespace NORRIRA.Forms.Mobile.Application.UseCases.app.FormsUsecases.CommandHandlers
{
    /// <summary>
    /// Keeps the reported submission result on the stored record of that request id; false when
    /// there is none.
    /// </summary>
    public class UpdateSubmitStatusHandler(IUnitOfWork unitOfWork) : IRequestHandler<UpdateSubmitStatus, bool>
    {
        public Task<bool> Handle(UpdateSubmitStatus request, CancellationToken cancellationToken)
        {
            IRepository<AppFormData> repository = unitOfWork.GetRepository<AppFormData>();
            AppFormData data = repository.Single(Query.EQ(nameof(AppFormData.RequestId), request.Id));
            if (data == null) return Task.FromResult(false);
            data.SubmissionResult = request.FormDataSubmitResponse.SubmissionResult;
            // A Completed record is kept with its cloud id and time, as the caller keeps it, so no
            // reader sees it without them before the caller writes its own copy.
            if (data.SubmissionResult == SubmissionResultType.Completed)
            {
                data.CloudId = request.FormDataSubmitResponse.Id;
                data.SubmittedOn = DateTimeOffset.UtcNow;
            }
            return Task.FromResult(repository.Update(data));
        }
    }
}
