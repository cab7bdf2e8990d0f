/*
 * Marks filled-in form data as queued for submission. It loads the record by request id and throws
 * if it is missing. It then records the end GPS position, stamps the completion, modification and
 * submit-request times, and sets the result to Pending. Next it sends UpdateSubmitStatus and
 * finally saves the record locally. Progress is written through LogEvent requests along the way.
 */
using MediatR;
using System;
using System.Threading;
using System.Threading.Tasks;
using NORRIRA.Forms.Interface.Adapter.DTO.FormsDataDTO;
using NORRIRA.Forms.Mobile.Application.Common;
using NORRIRA.Forms.Mobile.Application.UseCases.api.FormsUsecase.Commands;
using NORRIRA.Forms.Mobile.Application.UseCases.app.FormsUsecases.Commands;
using NORRIRA.Forms.Mobile.Application.UseCases.app.FormsUsecases.Queries;
using NORRIRA.Forms.Mobile.Domain.Entities;
using NORRIRA.Forms.Shared.Enums;

namespace NORRIRA.Forms.Mobile.Application.UseCases.app.FormsUsecases.CommandHandlers
{
    public class FormReadyForSubmissionHandler : IRequestHandler<FormReadyForSubmission>
    {
        private readonly IUnitOfWork unitOfWork;
        private readonly ISender sender;

        public FormReadyForSubmissionHandler(IUnitOfWork unitOfWork, ISender sender)
        {
            this.unitOfWork = unitOfWork;
            this.sender = sender;
        }
        public async Task Handle(FormReadyForSubmission request, CancellationToken cancellationToken)
        {
            await sender.Send(new LogEvent { Message = $" Start FormReadyForSubmissionHandler", EventName = $"FormReadyForSubmissionHandler.Handle" }, cancellationToken);
            IRepository<AppFormData> repository = unitOfWork.GetRepository<AppFormData>(false);
            AppFormData? formData = await sender.Send(new GetAppFormData { RequestId = request.RequestId }, cancellationToken);
            // The exception reaches the caller and nothing is stored, because the update only
            // happens at the end.
            if (formData == null) { throw new InvalidOperationException("Form data not found."); }

            await sender.Send(new LogEvent { Message = $"Set location" , EventName = $"FormReadyForSubmissionHandler.Handle"}, cancellationToken);
            // An existing EndLocation object is updated in place. A new one is created only when
            // none has been recorded yet.
            if (formData.EndLocation == null)
                formData.EndLocation = new() { Latitude = request.Latitude, Longitude = request.Longitude, TimeStamp = DateTimeOffset.UtcNow };
            else
            {
                formData.EndLocation.Latitude = request.Latitude;
                formData.EndLocation.Longitude = request.Longitude;
                formData.EndLocation.TimeStamp = DateTimeOffset.UtcNow;
            }
            
            // CompletedOn is set only on the first call, so a later ready call keeps the original
            // completion time.
            formData.CompletedOn ??= DateTimeOffset.UtcNow;
            // After the ??= above, CompletedOn always has a value, so ModifiedOn is refreshed on
            // every call.
            if (formData.CompletedOn.HasValue)
                formData.ModifiedOn = DateTimeOffset.UtcNow;
            formData.SubmissionResult = SubmissionResultType.Pending;
            formData.SubmitReQuestedOn = DateTimeOffset.UtcNow;

            try
            {
            // Both ids carry the request id, because formData was found by matching RequestId
            // against it.
            await sender.Send(new UpdateSubmitStatus
            {
                FormDataSubmitResponse = new FormDataSubmitResponse() { Id = request.RequestId, SubmissionResult = formData.SubmissionResult },
                Id = formData.RequestId
            }, cancellationToken);
            }
            catch
            {
            // we will try again later
            }
            // The save comes after the status send, so the stored record keeps Pending and the new
            // timestamps whether or not that send succeeded.
            repository.Update(formData);
        }
    }

}
