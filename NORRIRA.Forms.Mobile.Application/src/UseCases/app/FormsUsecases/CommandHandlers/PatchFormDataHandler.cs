/*
 * Merges newly sent field values into a stored form record found by its request id, then saves the
 * record. The record is fetched through a GetAppFormData query on the sender. It is saved through
 * the unit of work's AppFormData repository.
 */
using MediatR;
using NORRIRA.Forms.Mobile.Application.Common;
using NORRIRA.Forms.Mobile.Application.Common.Extensions;
using NORRIRA.Forms.Mobile.Application.UseCases.app.FormsUsecases.Commands;
using NORRIRA.Forms.Mobile.Application.UseCases.app.FormsUsecases.Queries;
using NORRIRA.Forms.Mobile.Domain.Entities;

namespace NORRIRA.Forms.Mobile.Application.UseCases.app.FormsUsecases.CommandHandlers
{
    public class PatchFormDataHandler(IUnitOfWork unitOfWork, ISender sender) : IRequestHandler<PatchFormData, bool>
    {
        public async Task<bool> Handle(PatchFormData request, CancellationToken cancellationToken)
        {
            IRepository<AppFormData> appFormDataRepository = unitOfWork.GetRepository<AppFormData>();

            AppFormData patchedData = await sender.Send(new GetAppFormData
            {
                RequestId = request.RequestId
            }, cancellationToken);
            if (patchedData == null)
            {
                // No stored record for the request id returns false and writes nothing.
                return false;
            }          

            // Each sent field is added or, when already stored, replaced.
            foreach (var field in request.FormData.ToLiteKeyValuePair()) patchedData.Data[field.Key] = field.Value;
            // Stored fields absent from the request keep their values. The bool returned is the
            // repository's update result.
            return appFormDataRepository.Update(patchedData);
        }
    }
}
