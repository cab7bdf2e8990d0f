/*
 * Turns CheckBox fields into bare page items with only an id and element, and passes all other
 * types on.
 */
using NORRIRA.Forms.Domain.Entities;
using NORRIRA.Forms.Interface.Adapter.Providers;
using NORRIRA.Forms.Mobile.Infrastructure.Common.DataTemplates.PageFieldsTemplate;
using NORRIRA.Forms.Mobile.Infrastructure.Common.FormPages;
using NORRIRA.Forms.Shared.Enums;

namespace NORRIRA.Forms.Mobile.Infrastructure.Controls.FieldHandlers;
public class MultipleChoiceFieldHandler : BaseFieldHandler
{
    public override PageItem Handle(ViewItem formField, DictionaryDataSource dictionaryDataSource, System.Action<PageItem> postProcessAction = null)
    {
        if (formField.FieldType != FieldType.CheckBox)
        {
            return base.Handle(formField, dictionaryDataSource, postProcessAction);
        }

        return new PageItem(formField.Id, formField.Element);
    }
}
