/*
 * Builds a FormOptionsField entity from a FormOptionsFieldRequestDto, or any DTO derived from it,
 * and passes other DTOs to the base FormHandler's Handle.
 */
using NORRIRA.Forms.Domain.Entities;
using NORRIRA.Forms.Interface.Adapter.DTO.FormsDTO;

namespace NORRIRA.Forms.Domain.Common.FormBuilder.Handlers;

public class ListFormHanlder : FormHandler
{
    public override ViewItem Handle(FormViewItemRequestDto formViewItemRequestDto)
    {
        if (formViewItemRequestDto is FormOptionsFieldRequestDto dto)
        {
            // Options are copied into a new list, so the DTO must supply a non-null Options
            // collection. Dependency and Validations get the same null handling as in the input
            // field handler, and Order is fixed at 1.
            return new FormOptionsField
            {
                Id = dto.Id,
                Label = dto.Label,
                Order = 1,
                Placeholder = dto.Placeholder,
                IsRequired = dto.IsRequired,
                FieldType = dto.FieldType,
                Element = dto.Element,
                Options = dto.Options.ToList(),
                ListType = dto.ListType,
                Dependency = dto.Dependency != null ? new Dependency
                {
                    Action = dto.Dependency.Action,
                    Condition = dto.Dependency.Condition
                } : null,
                Validations = dto.Validations != null ? dto.Validations.Select(x => new ValidationRule
                {
                    ErrorMessage = x.ErrorMessage,
                    Title = x.Title,
                    Key = x.Key,
                    Rule = x.Rule
                }).ToList() : [],
                Visibility = dto.Visibility
            };
        }

        return base.Handle(formViewItemRequestDto);
    }
}
