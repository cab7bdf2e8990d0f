/*
 * Declares storing submitted form data and reading it back, either one entry by id for an owner,
 * or a paginated list for a form filtered by an optional owner and metadata pairs.
 */
using NORRIRA.Forms.Interface.Adapter.DTO.FormsDataDTO;
using LANBERO.Shared.Models;

namespace NORRIRA.Forms.Application.Common.Interfaces;

public interface IFormDataStorageService
{
    Task<object> SaveAsync(FormDataSubmit formData, CancellationToken cancellationToken);
    Task<FormDataResponse> GetFormDataAsync(string id, object requestId, Guid ownerId, CancellationToken cancellationToken);
    Task<PaginatedList<FormDataResponse>> GetFormDataAsync(
            Guid formId,
            Guid? ownerId,
            Dictionary<string, string> metaData,
            CancellationToken cancellationToken
        );
}
