/*
 * Mediator query for a single form-data record by id; the request id and owner are passed through
 * to storage.
 */
using MediatR;
using NORRIRA.Forms.Interface.Adapter.DTO.FormsDataDTO;
using NORRIRA.Forms.Shared.Enums;

namespace NORRIRA.Forms.Application.UseCases.FormDataStorage.Queries
{
    public class FetchFormData : IRequest<FormDataResponse>
    {
        public string? Id { get; set; }
        public object? RequestId { get; set; }
        public Guid OwnerId { get; set; }
    }
}
