/*
 * Carries one Dummy entity as a MediatR request answered with a bool.
 */
using NORRIRA.Forms.Domain.Entities.V2;
using MediatR;

namespace NORRIRA.Forms.Application.UseCases.FormRecords.Commands;

public class CreateDummyCommand : IRequest<bool>
{
    public required Dummy Form { get; init; }
}
