/*
 * Handles FetchAllFormData by forwarding the form id, the optional owner id and the metadata
 * filter to the storage service. It returns the service's paged list unchanged.
 */
using MediatR;
using NORRIRA.Forms.Application.Common.Interfaces;
using NORRIRA.Forms.Application.UseCases.FormDataStorage.Queries;
using NORRIRA.Forms.Interface.Adapter.DTO.FormsDataDTO;
using LANBERO.Shared.Models;

namespace NORRIRA.Forms.Application.UseCases.FormDataStorage.QueryHandler;
public class FetchAllFormDataHandler(IFormDataStorageService formDataStorageService) : IRequestHandler<FetchAllFormData, PaginatedList<FormDataResponse>>
{
    private IFormDataStorageService formDataStorageService = formDataStorageService;

    public async Task<PaginatedList<FormDataResponse>> Handle(FetchAllFormData request, CancellationToken cancellationToken)
    {
        // The mediator's cancellation token is passed on, so the storage call can be cancelled.
        return await formDataStorageService.GetFormDataAsync(request.FormId, request.OwnerId, request.MetaData, cancellationToken);
    }
}
