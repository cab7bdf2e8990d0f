/*
 * Answers GetAllFormResources with one page of FormResource rows matching the request's Filter,
 * each with its FormRecord navigation loaded. Paging uses the request's PageNumber and PageSize.
 */
using LANBERO.Application.Common;
using LANBERO.Application.Common.Extensions;
using LANBERO.Application.Common.Requests;
using LANBERO.Application.Common.Specifications;
using LANBERO.Shared.Models;
using NORRIRA.Forms.Domain.Entities;
using NORRIRA.Forms.Application.UseCases.FormResources.Queries;

namespace NORRIRA.Forms.Application.UseCases.FormResources.QueryHandlers;

public class GetAllFormResourcesHandler(IUnitOfWork unitOfWork)
    : RequestHandler<GetAllFormResources, FormResource, PaginatedList<FormResource>>(unitOfWork)
{
    protected override async Task<PaginatedList<FormResource>> HandleRequest(
        GetAllFormResources request,
        CancellationToken cancellationToken)
    {
        // x => true matches every row, so only request.Filter narrows the set.
        var genericSpec = GenericSpecification<FormResource>.Build(
            x => true,
            request.Filter);

        // The FormRecord include is the only difference from FormResourceAutoCompleteHandler's
        // query.
        var specification = genericSpec
                            .AddIncludes(nameof(FormResource.FormRecord));

        // No ordering is added before paging.
        return await repository
                     .GetQuery(specification)
                     .PaginatedListAsync(request.PageNumber,
                         request.PageSize);
    }
}
