/*
 * Answers the form-record autocomplete query with one page of records. It combines the caller's
 * filter with a match-all base predicate, includes CurrentVersion, orders newest first, and pages
 * the result in the relational store.
 */
using NORRIRA.Forms.Application.UseCases.FormRecords.Queries;
using NORRIRA.Forms.Domain.Entities;
using LANBERO.Application.Common;
using LANBERO.Application.Common.Extensions;
using LANBERO.Application.Common.Requests;
using LANBERO.Application.Common.Specifications;
using LANBERO.Shared.Models;

namespace NORRIRA.Forms.Application.UseCases.FormRecords.QueryHandlers;

/// <summary>
/// The repository used below comes from the base RequestHandler, which receives the injected unit
/// of work.
/// </summary>
public class FormAutoCompleteHandler(IUnitOfWork unitOfWork)
    : RequestHandler<FormAutoComplete, FormRecord, PaginatedList<FormRecord>>(unitOfWork)
{
    protected override async Task<PaginatedList<FormRecord>> HandleRequest(
        FormAutoComplete request,
        CancellationToken cancellationToken)
    {
        // Newest records come first, and CurrentVersion is included, but Form is not loaded from
        // the document store.
        var specification = GenericSpecification<FormRecord>.Build(
                                x => true,
                                request.Filter)
                            .AddIncludes(nameof(FormRecord.CurrentVersion))
                            .AddOrderByDesc(x => x.CreatedOn);

        // No per-item callback is passed, so records come back exactly as the query loads them.
        return await repository
                     .GetQuery(specification)
                     .PaginatedListAsync(request.PageNumber,
                         request.PageSize);
    }
}
