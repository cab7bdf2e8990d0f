/*
 * Declares a handler that can be linked to a next handler and builds a ViewItem from a
 * FormViewItemRequestDto.
 */
using NORRIRA.Forms.Domain.Entities;
using NORRIRA.Forms.Interface.Adapter.DTO.FormsDTO;

namespace NORRIRA.Forms.Domain.Common.FormBuilder.Handlers;

public interface IFormHandler
{
    IFormHandler SetNext(IFormHandler next);
    ViewItem Handle(FormViewItemRequestDto formViewItemRequestDto);
}
