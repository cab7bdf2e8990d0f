/*
 * Mediator query for a paged list of form-data responses for one form, optionally narrowed by
 * owner and metadata.
 */
using System.Text.Json.Serialization;
using MediatR;
using NORRIRA.Forms.Interface.Adapter.DTO.FormsDataDTO;
using NORRIRA.Forms.Shared.Enums;
using LANBERO.Application.UseCases;
using LANBERO.Shared.Models;

namespace NORRIRA.Forms.Application.UseCases.FormDataStorage.Queries
{
    public class FetchAllFormData : PaginatedRequest, IRequest<PaginatedList<FormDataResponse>>
    {
        public Guid FormId { get; set; }
        public Guid? OwnerId { get; set; }
        /// <summary>
        /// Starts empty rather than null, so it can be forwarded without a null check.
        /// </summary>
        public Dictionary<string, string> MetaData { get; set; } = new();
    }
}
