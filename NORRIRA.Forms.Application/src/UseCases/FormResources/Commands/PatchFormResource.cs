/*
 * Command naming a FormResource by Id with the DTO holding its replacement values; answered with
 * success.
 */
using MediatR;
using NORRIRA.Forms.Interface.Adapter.DTO.FormsDTO;

namespace NORRIRA.Forms.Application.UseCases.FormResources.Commands;

public class PatchFormResource : IRequest<bool>
{
    public Guid Id { get; init; }
    public FormResourceDto FormResource { get; init; } = null!;
}
