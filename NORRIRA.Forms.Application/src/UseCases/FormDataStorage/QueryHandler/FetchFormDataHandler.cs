/*
 * Handles FetchFormData by passing id, request id and owner id to the storage service and
 * returning its response unchanged. FormDataFetchBase sends an empty Guid here when no owner was
 * given.
 */
using MediatR;
using NORRIRA.Forms.Application.Common.Interfaces;
using NORRIRA.Forms.Application.UseCases.FormDataStorage.Queries;
using NORRIRA.Forms.Interface.Adapter.DTO.FormsDataDTO;

namespace NORRIRA.Forms.Application.UseCases.FormDataStorage.QueryHandler;
public class FetchFormDataHandler(IFormDataStorageService formDataStorageService) : IRequestHandler<FetchFormData, FormDataResponse>
{
    private IFormDataStorageService formDataStorageService = formDataStorageService;

    public async Task<FormDataResponse> Handle(FetchFormData request, CancellationToken cancellationToken)
    {
        return await formDataStorageService.GetFormDataAsync(request.Id, request.RequestId, request.OwnerId, cancellationToken);
    }
}
