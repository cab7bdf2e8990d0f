/*
 * Command carrying a FormResourceDto to create a FormResource, answered with its Guid.
 */
using MediatR;
using NORRIRA.Forms.Interface.Adapter.DTO.FormsDTO;

namespace NORRIRA.Forms.Application.UseCases.FormResources.Commands;

public class CreateFormResource : IRequest<Guid>
{
    public FormResourceDto FormResource { get; init; } = null!;
}
