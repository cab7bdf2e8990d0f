/*
 * Turns a Date definition and its stored value into a page item bound to the date template; any
 * other field type is passed down the handler chain.
 */
using NORRIRA.Forms.Domain.Entities;
using NORRIRA.Forms.Interface.Adapter.Providers;
using NORRIRA.Forms.Mobile.Infrastructure.Common.DataTemplates.PageFieldsTemplate;
using NORRIRA.Forms.Mobile.Infrastructure.Common.FormPages;

namespace NORRIRA.Forms.Mobile.Infrastructure.Controls.FieldHandlers;

/// <summary>
/// Handles Date fields. The definition is read as a form field to get Placeholder.
/// </summary>
public class DateFieldHandler : BaseFieldHandler
{
    public override PageItem Handle(ViewItem formField, DictionaryDataSource dictionaryDataSource, System.Action<PageItem> postProcessAction = null)
    {
        if (formField.FieldType == Shared.Enums.FieldType.Date)
        {
            // Precondition: a Date definition must be a FormField, since the null from a failed
            // cast is dereferenced on the next line.
            var field = formField as FormField;
            // A null or empty placeholder falls back to the default text, and the value is looked
            // up by field id.
            return new PageItem(field.Id, field.Element)
            {
                DependencyCondition = field.Dependency?.Condition,
                DependencyAction = field.Dependency?.Action,
                Visibility = field.Visibility,
                Value = dictionaryDataSource.GetValue(field.Id),
                FieldType = field.FieldType,
                Placeholder = string.IsNullOrEmpty(field.Placeholder) ? "Enter a value" : field.Placeholder,
                Label = field.Label,
                DataTemplate = DateFieldTemplate.BuildTemplate(),
            };
        }
        return base.Handle(formField, dictionaryDataSource, postProcessAction);
    }
}
