/*
 * Handles File and Image fields and defers other types down the chain. An ImageField becomes an
 * image page item with its value, label, visibility, dependency parts and image template. Any
 * other File or Image field becomes a bare page item that carries only its id and element.
 */
using System.Collections.Generic;
using System.Linq;
using NORRIRA.Forms.Domain.Entities;
using NORRIRA.Forms.Interface.Adapter.Providers;
using NORRIRA.Forms.Mobile.Infrastructure.Common.DataTemplates.PageFieldsTemplate;
using NORRIRA.Forms.Mobile.Infrastructure.Common.FormPages;
using NORRIRA.Forms.Shared.Enums;

namespace NORRIRA.Forms.Mobile.Infrastructure.Controls.FieldHandlers;

public class FileFieldHandler : BaseFieldHandler
{
    public override PageItem Handle(
        ViewItem formField,
        DictionaryDataSource dictionaryDataSource,
        System.Action<PageItem> postProcessAction)
    {
        var supportedFields = new List<FieldType>
        {
            FieldType.File,
            FieldType.Image,
        };

        if (supportedFields.Any(x => x == formField.FieldType))
        {
            // This checks the concrete type, not FieldType, so an Image-typed field that isn't an
            // ImageField also falls to the bare item.
            if (formField is ImageField field)
            {
                return new ImagePageItem(field.Id, field.Element)
                {
                    IsMultiSelect = field.MaximumImages > 1,
                    DependencyCondition = field.Dependency?.Condition,
                    DependencyAction = field.Dependency?.Action,
                    Value = dictionaryDataSource.GetValue(field.Id),
                    Visibility = formField.Visibility,
                    Label = field.Label,
                    DataTemplate = ImageFieldTemplate.BuildTemplate()
                };
            }
            else
            {
                // No value, label, visibility or template is set here. The dependency is copied
                // later, on the way back through earlier handlers.
                return new PageItem(formField.Id, formField.Element);
            }
        }

        return base.Handle(formField, dictionaryDataSource, postProcessAction);
    }
}
