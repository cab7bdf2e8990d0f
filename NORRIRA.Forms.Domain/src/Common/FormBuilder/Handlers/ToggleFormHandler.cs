/*
 * Builds a FormToggleField from a FormToggleFieldRequestDto, or a DTO derived from it, copying the
 * field settings and both badges. Other DTOs go to the base FormHandler's Handle.
 */
using NORRIRA.Forms.Domain.Entities;
using NORRIRA.Forms.Interface.Adapter.DTO.FormsDTO;

namespace NORRIRA.Forms.Domain.Common.FormBuilder.Handlers;

public class ToggleFormHandler : FormHandler
{
    public override ViewItem Handle(FormViewItemRequestDto formViewItemRequestDto)
    {
        if (formViewItemRequestDto is FormToggleFieldRequestDto dto)
        {
            // OnBadge and OffBadge are read without a null check, so the DTO must carry both, and
            // each is copied into a new ToggleBadge. Missing validations give an empty list, and
            // Order is fixed at 1 as in the other handlers.
            return new FormToggleField
            {
                Id = dto.Id,
                Label = dto.Label,
                Order = 1,
                Placeholder = dto.Placeholder,
                IsRequired = dto.IsRequired,
                FieldType = dto.FieldType,
                Element = dto.Element,
                Dependency = dto.Dependency != null ? new Dependency
                {
                    Action = dto.Dependency.Action,
                    Condition = dto.Dependency.Condition
                } : null,
                Visibility = dto.Visibility,
                OnBadge = new ToggleBadge
                {
                    Name = dto.OnBadge.Name,
                    Color = dto.OnBadge.Color
                },
                OffBadge = new ToggleBadge
                {
                    Name = dto.OffBadge.Name,
                    Color = dto.OffBadge.Color
                },
                Validations = dto.Validations != null ? dto.Validations.Select(x => new ValidationRule
                {
                    ErrorMessage = x.ErrorMessage,
                    Title = x.Title,
                    Key = x.Key,
                    Rule = x.Rule
                }).ToList() : []
            };
        }

        return base.Handle(formViewItemRequestDto);
    }
}
