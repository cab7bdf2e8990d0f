/*
 * Creates a FormResource from the request's DTO, copying only ResourceName and FormRecordId. It
 * adds the entity to the base handler's repository, runs Result.GetResult.For on the unit of work,
 * and returns the entity's Id.
 */
using NORRIRA.Forms.Domain.Entities;
using NORRIRA.Forms.Application.UseCases.FormResources.Commands;
using LANBERO.Application.Common;
using LANBERO.Application.Common.Requests;
using LANBERO.Domain.ValueObjects;

namespace NORRIRA.Forms.Application.UseCases.FormResources.CommandHandlers;

public class CreateFormResourceHandler(IUnitOfWork unitOfWork)
    : RequestHandler<CreateFormResource, FormResource, Guid>(unitOfWork)
{
    protected override async Task<Guid> HandleRequest(CreateFormResource request, CancellationToken cancellationToken)
    {
        // Any other DTO fields are ignored; the Id is not taken from the request.
        var formResource = new FormResource
        {
            ResourceName = request.FormResource.ResourceName,
            FormRecordId = request.FormResource.FormRecordId
        };

        await repository.Add(formResource);
        await Result.GetResult.For(unitOfWork);

        // The Id is read only after the unit-of-work call, so it reflects the entity's state after
        // that step.
        return formResource.Id;
    }
}
