/*
 * A MediatR query that asks for one form by its Guid and is answered with a FormResponseDto.
 */
using MediatR;
using System.Text.Json.Serialization;
using NORRIRA.Forms.Interface.Adapter.DTO.FormsDTO;
using NORRIRA.Forms.Interface.Adapter.Converters;

namespace NORRIRA.Forms.Mobile.Application.UseCases.api.FormsUsecase.Queries
{
    public class GetFormById : IRequest<FormResponseDto>
    {
        public Guid FormId { get; set; }
    }
}
