/*
 * Wraps a Dummy in a CreateDummyCommand and sends it through MediatR's ISender, returning the
 * handler's bool.
 */
using MediatR;
using NORRIRA.Forms.Application.UseCases.FormRecords.Commands;
using NORRIRA.Forms.Domain.Entities.V2;

namespace NORRIRA.Forms.Application.UseCases.FormRecords;

public class FormUseCase(ISender sender)
{
    public async Task<bool> CreateForm(Dummy form)
    {
        return await sender.Send(new CreateDummyCommand { Form = form });
    }
}
