/*
 * A MediatR query for one form's JSON by Guid, answered with a FormJsonResponseDto.
 */
using MediatR;
using NORRIRA.Forms.Interface.Adapter.DTO.FormsDTO;


namespace NORRIRA.Forms.Mobile.Application.UseCases.api.FormsUsecase.Queries
{
    public class GetFormJsonById : IRequest<FormJsonResponseDto>
    {
        public Guid FormId { get; set; }
    }
}
