/*
 * Query for one FormResource by its Guid Id.
 */
using MediatR;
using NORRIRA.Forms.Domain.Entities;

namespace NORRIRA.Forms.Application.UseCases.FormResources.Queries;

public class GetFormResourceById : IRequest<FormResource>
{
    public Guid Id { get; init; }
}
