/*
 * Builds a FormField entity when the request DTO's runtime type is exactly FormFieldRequestDto,
 * and passes every other DTO to the base FormHandler's Handle.
 */
using NORRIRA.Forms.Domain.Entities;
using NORRIRA.Forms.Interface.Adapter.DTO.FormsDTO;

namespace NORRIRA.Forms.Domain.Common.FormBuilder.Handlers;

public class InputFormHanlder : FormHandler
{
    public override ViewItem Handle(FormViewItemRequestDto formViewItemRequestDto)
    {
        // Because of the exact type comparison, a DTO of a type derived from FormFieldRequestDto
        // goes to base.Handle instead of being built here.
        if (formViewItemRequestDto.GetType() == typeof(FormFieldRequestDto))
        {
            if (formViewItemRequestDto is FormFieldRequestDto dto)
            {
                // Order is fixed at 1, a present Dependency is copied into a new instance, and
                // missing Validations become an empty list.
                return new FormField
                {
                    Id = dto.Id,
                    Label = dto.Label,
                    Order = 1,
                    FieldType = dto.FieldType,
                    Placeholder = dto.Placeholder,
                    IsRequired = dto.IsRequired,
                    Element = dto.Element,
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
        }

        return base.Handle(formViewItemRequestDto);
    }
}
