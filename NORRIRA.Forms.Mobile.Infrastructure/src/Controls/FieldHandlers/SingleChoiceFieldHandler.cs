/*
 * Builds a picker-style single-choice item for Lists and RadioButton fields from the field's
 * options and stored value. When no value is stored, it falls back to the default option or the
 * empty string "". Other types are passed on.
 */
using System.Collections.Generic;
using System.Linq;
using NORRIRA.Forms.Domain.Entities;
using NORRIRA.Forms.Interface.Adapter.Providers;
using NORRIRA.Forms.Mobile.Infrastructure.Common.DataTemplates.PageFieldsTemplate;
using NORRIRA.Forms.Mobile.Infrastructure.Common.FormPages;
using NORRIRA.Forms.Shared.Enums;

namespace NORRIRA.Forms.Mobile.Infrastructure.Controls.FieldHandlers;

public class SingleChoiceFieldHandler : BaseFieldHandler
{
    public override PageItem Handle(ViewItem formField, DictionaryDataSource dictionaryDataSource, System.Action<PageItem> postProcessAction)
    {
        var supportedChoiceFields = new List<FieldType>
        {
            FieldType.Lists,
            FieldType.RadioButton,
        };

        // A Lists field only reaches this check if no earlier handler in the chain has already
        // built it.
        if (supportedChoiceFields.Any(x => x == formField.FieldType))
        {
            // Both field types are expected to be FormOptionsField instances. The cast isn't
            // checked.
            var field = formField as FormOptionsField;
            var pageItem = new SingleChoicePageItem(field.Id, field.Element, field?.Options ?? [])
            {
                DependencyCondition = field.Dependency?.Condition,
                DependencyAction = field.Dependency?.Action,
                Visibility = field.Visibility,
                Value = dictionaryDataSource.GetValue(field.Id),
                FieldType = field.FieldType,
                Label = field.Label,
                DataTemplate = PickerFieldTemplate.BuildTemplate()
            };
            if (pageItem.Value == null)
            {
                pageItem.SetValue(field?.DefaultOption ?? "");
            }
            return pageItem;
        }
        return base.Handle(formField, dictionaryDataSource, postProcessAction);
    }
}
