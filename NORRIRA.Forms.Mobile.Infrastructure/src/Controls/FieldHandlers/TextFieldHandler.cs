/*
 * Builds page items for plain text-entry fields, reading each value from the data source by field
 * id and passing every other type to the base handler, which continues the chain. All three types
 * share one template and differ only in the FieldType copied onto the item.
 */
using System.Collections.Generic;
using System.Linq;
using NORRIRA.Forms.Domain.Entities;
using NORRIRA.Forms.Interface.Adapter.Providers;
using NORRIRA.Forms.Mobile.Infrastructure.Common.DataTemplates.PageFieldsTemplate;
using NORRIRA.Forms.Mobile.Infrastructure.Common.FormPages;
using NORRIRA.Forms.Shared.Enums;

namespace NORRIRA.Forms.Mobile.Infrastructure.Controls.FieldHandlers;

/// <summary>
/// Head of the factory chain; handles Input, TextArea and Number fields (the text template gives numbers the numeric keyboard).
/// </summary>
public class TextFieldHandler : BaseFieldHandler
{
    public override PageItem Handle(ViewItem formField, DictionaryDataSource dictionaryDataSource, System.Action<PageItem> postProcessAction)
    {
        // The list is rebuilt on each call, and a type matched here never reaches later handlers.
        var supportedTextFields = new List<FieldType>
        {
            FieldType.Input,
            FieldType.TextArea,
            FieldType.Number,
        };

        if (supportedTextFields.Any(x => x == formField.FieldType))
        {
            // Assumes a FormField; otherwise field.Placeholder throws.
            var field = formField as FormField;

            // Unlike the date handler, this also copies the Dependency object itself, not only its
            // condition and action.
            return new PageItem(formField.Id, formField.Element)
            {
                Dependency = formField.Dependency,
                DependencyCondition = formField.Dependency?.Condition,
                DependencyAction = formField.Dependency?.Action,
                Visibility = formField.Visibility,
                Value = dictionaryDataSource.GetValue(formField.Id),
                FieldType = formField.FieldType,
                Placeholder = string.IsNullOrEmpty(field.Placeholder) ? "Enter a value" : field.Placeholder,
                Label = field.Label,
                DataTemplate = TextFieldTemplate.BuildTemplate(),
            };
        }

        // Any type outside the three above, including Date, is handed down the chain unchanged.
        return base.Handle(formField, dictionaryDataSource, postProcessAction);
    }
}
