/*
 * Maps a segment request into a SegmentField entity as one link of the form handler chain, leaving
 * other request types to later handlers. Dependency is copied into a new object only when present,
 * and validation rules are mapped one by one, with a null list becoming empty.
 */
using NORRIRA.Forms.Domain.Common.FormBuilder.Handlers;
using NORRIRA.Forms.Domain.Entities;
using NORRIRA.Forms.Interface.Adapter.DTO.FormsDTO;

namespace NORRIRA.Forms.Domain.Common.FormBuilder.Handlers;

/// <summary>
/// Chain link for segments: builds a SegmentField from a FormSegmentFieldRequestDto.
/// </summary>
public class SegmentFormHandler : FormHandler
{
    public override ViewItem Handle(FormViewItemRequestDto formViewItemRequestDto)
    {
        // The type pattern both filters and casts, so a null request fails the test and falls
        // through to the base handler.
        if (formViewItemRequestDto is FormSegmentFieldRequestDto dto)
        {
            // Order is always 1, whatever the request says, and dto.Options must be non-null
            // because spreading it into the new list enumerates it.
            return new SegmentField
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
                Validations = dto.Validations != null ? dto.Validations.Select(x => new ValidationRule
                {
                    ErrorMessage = x.ErrorMessage,
                    Title = x.Title,
                    Key = x.Key,
                    Rule = x.Rule
                }).ToList() : [],
                Options = [.. dto.Options]
            };
        }

        // Not a segment request, so the next handler in the chain decides.
        return base.Handle(formViewItemRequestDto);
    }
}
