/*
 * Builds a single-choice picker item for Lists fields from the field's options and stored value.
 * When no value is stored, it falls back to the default option. Other field types go down the
 * chain.
 */
using NORRIRA.Forms.Domain.Entities;
using NORRIRA.Forms.Interface.Adapter.Providers;
using NORRIRA.Forms.Mobile.Infrastructure.Common.DataTemplates.PageFieldsTemplate;
using NORRIRA.Forms.Mobile.Infrastructure.Common.FormPages;
using NORRIRA.Forms.Shared.Enums;

namespace NORRIRA.Forms.Mobile.Infrastructure.Controls.FieldHandlers;

public class ListsFieldHandler : BaseFieldHandler
{
    public override PageItem Handle(ViewItem formField, DictionaryDataSource dictionaryDataSource, System.Action<PageItem> postProcessAction = null)
    {
        if (formField.FieldType != FieldType.Lists)
        {
            return base.Handle(formField, dictionaryDataSource, postProcessAction);
        }

        var field = formField as FormOptionsField;
        // Missing options become an empty list, so the picker always has a collection to work
        // with.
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
        // When no value is stored, the default option is set through SetValue. When there is no
        // default either, the empty string "" is used.
        if (pageItem.Value == null)
        {
            pageItem.SetValue(field?.DefaultOption ?? "");
        }
        return pageItem;
    }
}
