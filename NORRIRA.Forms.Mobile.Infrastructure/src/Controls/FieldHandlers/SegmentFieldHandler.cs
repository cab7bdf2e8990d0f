/*
 * Builds a single-choice segment item for Segment fields, using the field's options, its stored
 * value and a segment template. When no value is stored, it falls back to the default option or
 * the empty string "". Other types go down the chain.
 */
using NORRIRA.Forms.Domain.Entities;
using NORRIRA.Forms.Interface.Adapter.Providers;
using NORRIRA.Forms.Mobile.Infrastructure.Common.DataTemplates.PageFieldsTemplate;
using NORRIRA.Forms.Mobile.Infrastructure.Common.FormPages;
using NORRIRA.Forms.Shared.Enums;

namespace NORRIRA.Forms.Mobile.Infrastructure.Controls.FieldHandlers;
public class SegmentFieldHandler : BaseFieldHandler
{
    public override PageItem Handle(ViewItem formField, DictionaryDataSource dictionaryDataSource, System.Action<PageItem> postProcessAction = null)
    {
        if (formField.FieldType == FieldType.Segment)
        {
            // The cast isn't checked, so a Segment field is expected to be a SegmentField
            // instance.
            var field = formField as SegmentField;
            var pageItem = new SingleChoicePageItem(field.Id, field.Element, field?.Options ?? [])
            {
                DependencyCondition = field.Dependency?.Condition,
                DependencyAction = field.Dependency?.Action,
                Visibility = field.Visibility,
                Value = dictionaryDataSource.GetValue(field.Id),
                FieldType = field.FieldType,
                Label = field.Label,
                DataTemplate = SegmentFieldDataTemplate.BuildTemplate()
            };
            // The default is applied only when nothing is stored. A stored empty string is kept as
            // it is.
            if (pageItem.Value == null)
            {
                pageItem.SetValue(field?.DefaultOption ?? "");
            }
            return pageItem;
        }

        return base.Handle(formField, dictionaryDataSource, postProcessAction);
    }
}
