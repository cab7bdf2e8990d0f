/*
 * Mediator command that carries one form submission to be stored; its result is the stored id,
 * typed as object.
 */
using MediatR;
using NORRIRA.Forms.Interface.Adapter.DTO.FormsDataDTO;
using NORRIRA.Forms.Shared.Enums;

namespace NORRIRA.Forms.Application.UseCases.FormDataStorage.Commands;
public class StoreFormData : IRequest<object>
{
    public FormDataSubmit FormDataSubmit { get; set; }
}
