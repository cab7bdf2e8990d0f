/*
 * Answers FormResourceAutoComplete with one page of FormResource rows matching the request's
 * Filter, read through the base handler's repository. Unlike GetAllFormResourcesHandler, it loads
 * no FormRecord navigation.
 */
using NORRIRA.Forms.Application.UseCases.FormResources.Queries;
using NORRIRA.Forms.Domain.Entities;
using LANBERO.Application.Common;
using LANBERO.Application.Common.Extensions;
using LANBERO.Application.Common.Requests;
using LANBERO.Application.Common.Specifications;
using LANBERO.Shared.Models;

namespace NORRIRA.Forms.Application.UseCases.FormResources.QueryHandlers;

public class FormResourceAutoCompleteHandler(IUnitOfWork unitOfWork)
    : RequestHandler<FormResourceAutoComplete, FormResource, PaginatedList<FormResource>>(unitOfWork)
{
    protected override async Task<PaginatedList<FormResource>> HandleRequest(
        FormResourceAutoComplete request,
        CancellationToken cancellationToken)
    {
        // x => true matches every row, so only request.Filter narrows the set.
        var genericSpec = GenericSpecification<FormResource>.Build(
            x => true,
            request.Filter);

        // No ordering is added, so row order across pages is left to the query as built.
        return await repository
                     .GetQuery(genericSpec)
                     .PaginatedListAsync(request.PageNumber,
                         request.PageSize);
    }
}
