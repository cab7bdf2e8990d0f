/*
 * Builds a toggle page item for Boolean and Toggle fields, with the stored value, label,
 * visibility, dependency parts and a toggle template. Any other field type goes to the next
 * handler.
 */
using System.Collections.Generic;
using System.Linq;
using NORRIRA.Forms.Domain.Entities;
using NORRIRA.Forms.Interface.Adapter.Providers;
using NORRIRA.Forms.Mobile.Infrastructure.Common.DataTemplates.PageFieldsTemplate;
using NORRIRA.Forms.Mobile.Infrastructure.Common.FormPages;
using NORRIRA.Forms.Shared.Enums;

namespace NORRIRA.Forms.Mobile.Infrastructure.Controls.FieldHandlers;
public class BooleanFieldHandler : BaseFieldHandler
{
    public override PageItem Handle(ViewItem formField, DictionaryDataSource dictionaryDataSource, System.Action<PageItem> postProcessAction)
    {
        var supportedFields = new List<FieldType>
        {
            FieldType.Boolean,
            FieldType.Toggle,
        };

        if (supportedFields.Any(x => x == formField.FieldType))
        {
            // The cast is not checked, so a Boolean or Toggle field is expected to be a
            // FormToggleField instance.
            var field = formField as FormToggleField;
            return new PageItem(formField.Id, formField.Element)
            {
                DependencyCondition = field.Dependency?.Condition,
                DependencyAction = field.Dependency?.Action,
                Value = dictionaryDataSource.GetValue(field.Id),
                Visibility = field.Visibility,
                FieldType = field.FieldType,
                Label = field.Label,
                DataTemplate = ToggleFieldTemplate.BuildTemplate()
            };
        }

        return base.Handle(formField, dictionaryDataSource, postProcessAction);
    }
}
