/*
 * Turns a FormSectionRequestDto into a Section whose child fields are built by running each child
 * DTO through a handler chain from FormHandlerFactory. Other DTOs go to the base FormHandler's
 * Handle.
 */
using NORRIRA.Forms.Domain.Entities;
using NORRIRA.Forms.Interface.Adapter.DTO.FormsDTO;

namespace NORRIRA.Forms.Domain.Common.FormBuilder.Handlers;

public class SectionFormHandler : FormHandler
{
    public override ViewItem Handle(FormViewItemRequestDto formViewItemRequestDto)
    {
        if (formViewItemRequestDto is FormSectionRequestDto dto)
        {
            var fields = new List<ViewItem>();

            // One chain is created per section and reused for all of its children.
            var handler = FormHandlerFactory.CreateFormHandlerChain();

            foreach (var field in dto.Fields)
            {
                var viewItem = handler.Handle(field);

                // Only results that are FormField instances are kept, so any other view item the
                // chain returns for a child is left out of the section.
                if (viewItem is FormField formField)
                {
                    fields.Add(formField); 
                }

            }

            // Unlike the field handlers, this one copies no validation rules onto the section.
            return new Section
            {
                Id = dto.Id,
                Label = dto.Label,
                FieldType = dto.FieldType,
                IsRequired = dto.IsRequired,
                Order = 1,
                Placeholder = dto.Placeholder,
                HasMultiple = dto.HasMultiple,
                Element = dto.Element,
                Dependency = dto.Dependency != null ? new Dependency
                {
                    Action = dto.Dependency.Action,
                    Condition = dto.Dependency.Condition
                } : null,
                Visibility = dto.Visibility,
                Fields = fields
            };
        }

        return base.Handle(formViewItemRequestDto);
    }

}
