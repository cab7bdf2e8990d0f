/*
 * Handles the StoreFormData command. It passes the submission and the cancellation token to the
 * form data storage service and returns whatever id object SaveAsync yields.
 */
using MediatR;
using NORRIRA.Forms.Application.Common.Interfaces;
using NORRIRA.Forms.Application.UseCases.FormDataStorage.Commands;
using NORRIRA.Forms.Interface.Adapter.DTO.FormsDataDTO;

namespace NORRIRA.Forms.Application.UseCases.FormDataStorage.CommandHanlers;
public class StoreFormDataHandler(IFormDataStorageService formDataStorageService) : IRequestHandler<StoreFormData, object>
{
    private IFormDataStorageService formDataStorageService = formDataStorageService;

    public async Task<object> Handle(StoreFormData request, CancellationToken cancellationToken)
    {
        return await formDataStorageService.SaveAsync(request.FormDataSubmit, cancellationToken);
    }
}
