/*
 * Builds the text field's row: the shared container labelled from Label holds a ContentView whose
 * content is made from the item's FieldType, so a TextArea gets a multi-line Editor and every
 * other type a single-line Entry.
 */
using NORRIRA.Forms.Mobile.Infrastructure.Common.FormPages;
using NORRIRA.Forms.Mobile.Infrastructure.Converters;
using NORRIRA.Forms.Shared.Enums;

namespace NORRIRA.Forms.Mobile.Infrastructure.Common.DataTemplates.PageFieldsTemplate;

/// <summary>
/// Text field: an Entry, or an Editor for TextArea, bound two-way to Value.
/// </summary>
public static class TextFieldTemplate
{
    public static DataTemplate BuildTemplate()
    {
        return new DataTemplate(() =>
        {
            var inputTemplate = new DataTemplate(() =>
            {
                var input = new ContentView();
                // Each FieldType change builds a fresh input, which inherits this view's binding
                // context, the page item.
                input.SetBinding(ContentView.ContentProperty, new Binding(nameof(PageItem.FieldType), converter: new TextInputConverter()));
                return input;
            });
            return FieldContainerTemplate.CreateFieldContainer("Label", inputTemplate);
        });
    }

    private class TextInputConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // For TextArea the Editor starts 100 high and grows as text is typed; any other value,
            // null included, gives an Entry.
            InputView input = value is FieldType.TextArea
                ? new Editor { AutoSize = EditorAutoSizeOption.TextChanges, HeightRequest = 100 }
                : new Entry();
            input.Keyboard = (Keyboard)new FieldTypeToKeyboardConverter().Convert(value, typeof(Keyboard), null, culture);
            // Two-way, so typing writes back to Value.
            input.SetBinding(InputView.TextProperty, new Binding(nameof(PageItem.Value), BindingMode.TwoWay));
            input.SetBinding(InputView.PlaceholderProperty, nameof(PageItem.Placeholder));
            return input;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) =>
            throw new NotImplementedException();
    }
}
