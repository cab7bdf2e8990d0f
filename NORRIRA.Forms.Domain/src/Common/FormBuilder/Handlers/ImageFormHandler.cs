/*
 * Turns an image request into an image field as one link in the handler chain. A request of
 * exactly the image request type gets a new field with its field type set to Image and its
 * dependency and validation rules copied over; any other request goes to the base class's Handle.
 */
using System.Linq;
using NORRIRA.Forms.Domain.Entities;
using NORRIRA.Forms.Interface.Adapter.DTO.FormsDTO;
using NORRIRA.Forms.Shared.Enums;

namespace NORRIRA.Forms.Domain.Common.FormBuilder.Handlers;
public class ImageFormHandler : FormHandler
{
    /// <summary>
    /// The dependency and each validation rule are built as new objects, so the returned field
    /// shares none of those instances with the request.
    /// </summary>
    public override ViewItem? Handle(FormViewItemRequestDto formViewItemRequestDto)
    {
        // The exact-type check means subclasses of the image request are not claimed here and pass
        // on down the chain.
        if (formViewItemRequestDto.GetType() == typeof(FormImageFieldRequestDto))
        {
            // After the exact-type check this match always succeeds; it only supplies the typed
            // variable.
            if (formViewItemRequestDto is FormImageFieldRequestDto imageRequestDto)
            {
                // Order is always set to 1, and a missing validations list becomes an empty one.
                return new ImageField()
                {
                    Id = imageRequestDto.Id,
                    Label = imageRequestDto.Label,
                    Order = 1,
                    Placeholder = imageRequestDto.Placeholder,
                    IsRequired = imageRequestDto.IsRequired,
                    Element = imageRequestDto.Element,
                    ImageType = imageRequestDto.ImageType!,
                    ImageKey = imageRequestDto.ImageKey,
                    FieldType = FieldType.Image,
                    MinimumImages = imageRequestDto.MinimumImages,
                    MaximumImages = imageRequestDto.MaximumImages,
                    Visibility = imageRequestDto.Visibility,
                    Dependency = imageRequestDto.Dependency == null ? null : new Dependency()
                    {
                        Action = imageRequestDto.Dependency.Action,
                        Condition = imageRequestDto.Dependency.Condition,
                    },
                    Validations = imageRequestDto.Validations?.Select(x => new ValidationRule()
                    {
                        ErrorMessage = x.ErrorMessage,
                        Title = x.Title,
                        Key = x.Key,
                        Rule = x.Rule
                    }).ToList() ?? []
                };
            }
        }
        // Reached by every request not exactly of the image type, and the base Handle decides what
        // comes back.
        return base.Handle(formViewItemRequestDto);
    }
}
