/*
 * Answers GetFormResourceById with the first FormResource whose Id matches, with its FormRecord
 * navigation loaded.
 */
using NORRIRA.Forms.Domain.Entities;
using NORRIRA.Forms.Application.UseCases.FormResources.Queries;
using LANBERO.Application.Common;
using LANBERO.Application.Common.Requests;
using LANBERO.Application.Common.Specifications;

namespace NORRIRA.Forms.Application.UseCases.FormResources.QueryHandlers;

public class GetFormResourceByIdHandler(IUnitOfWork unitOfWork)
    : RequestHandler<GetFormResourceById, FormResource, FormResource>(unitOfWork)
{
    protected override async Task<FormResource> HandleRequest(
        GetFormResourceById request, CancellationToken cancellationToken)
    {
        // Ids are compared for equality, so at most the first match is used.
        var specification = GenericSpecification<FormResource>
                            .Build(x => x.Id == request.Id)
                            .AddIncludes(nameof(FormResource.FormRecord));

        // No guard follows, so whatever FirstAsync yields for an unknown Id is returned as is.
        return await repository.FirstAsync(specification);
    }
}
