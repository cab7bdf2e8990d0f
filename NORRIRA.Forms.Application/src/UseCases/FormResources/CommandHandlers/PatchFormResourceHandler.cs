/*
 * Updates an existing FormResource by building a JSON Patch that replaces ResourceName and
 * FormRecordId with the request's values and tests Version. The patch is applied to the loaded
 * entity, the entity is marked updated, and the unit of work's result reports success. Any patch
 * operation error becomes an exception, so nothing reaches Update after a failed operation.
 */
using NORRIRA.Forms.Domain.Entities;
using NORRIRA.Forms.Application.UseCases.FormResources.Commands;
using Microsoft.AspNetCore.JsonPatch;
using LANBERO.Application.Common;
using LANBERO.Application.Common.Requests;
using LANBERO.Application.Common.Specifications;
using LANBERO.Domain.Guards;
using LANBERO.Domain.ValueObjects;

namespace NORRIRA.Forms.Application.UseCases.FormResources.CommandHandlers;

public class PatchFormResourceHandler(IUnitOfWork unitOfWork)
    : RequestHandler<PatchFormResource, FormResource, bool>(unitOfWork)
{
    protected override async Task<bool> HandleRequest(
        PatchFormResource request, CancellationToken cancellationToken)
    {
        var specification = GenericSpecification<FormResource>.Build(
            x => x.Id == request.Id
        );

        // The guard stops the handler when no FormResource has this Id, before any patching.
        var model = await repository.FirstAsync(specification);
        Guard.Against.Null(model, "formResource");

        var patchDocument = new JsonPatchDocument<FormResource>();

        // Both fields are always replaced, even when the DTO value equals the current one.
        patchDocument.Replace(x => x.ResourceName, request.FormResource.ResourceName);
        patchDocument.Replace(x => x.FormRecordId, request.FormResource.FormRecordId);

        // The test operation runs after both replacements and compares Version with the value read
        // from the same loaded model.
        patchDocument.Test(x => x.Version, model.Version);
        // With an error callback, ApplyTo reports operation errors to the callback instead of
        // throwing; rethrowing here aborts the patch.
        patchDocument.ApplyTo(model, op =>
        {
            if (!string.IsNullOrWhiteSpace(op.ErrorMessage))
            {
                throw new Exception(op.ErrorMessage);
            }
        });

        repository.Update(model);

        // The handler's bool is the unit-of-work result's IsSuccess, not whether any value
        // changed.
        var result = await Result.GetResult.For(unitOfWork, true);

        return result.IsSuccess;
    }
}
