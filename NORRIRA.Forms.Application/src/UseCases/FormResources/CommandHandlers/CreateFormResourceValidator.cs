/*
 * FluentValidation rules for CreateFormResource, picked up by the assembly scan in
 * AddApplicationServices. NotEmpty rejects null, blank strings and the type's default value.
 */
using FluentValidation;
using NORRIRA.Forms.Application.UseCases.FormResources.Commands;

namespace NORRIRA.Forms.Application.UseCases.FormResources.CommandHandlers;

public class CreateFormResourceValidator : AbstractValidator<CreateFormResource>
{
    public CreateFormResourceValidator()
    {
        RuleFor(x => x.FormResource.ResourceName).NotEmpty();
        RuleFor(x => x.FormResource.FormRecordId).NotEmpty();
    }
}
