/*
 * Builds the template for a picker field: a picker filling the first grid column beside a
 * drop-down icon, wrapped in the labelled field container with error display. Options, Placeholder
 * and Value flow in by binding. The chosen item flows back only through the SelectedIndexChanged
 * handler.
 */
using NORRIRA.Forms.Mobile.Infrastructure.Common.FormPages;
using LANBERO.Mobile.Infrastructure.Common.Helpers;
using LANBERO.Mobile.Infrastructure.Controls;

namespace NORRIRA.Forms.Mobile.Infrastructure.Common.DataTemplates.PageFieldsTemplate;

public static class PickerFieldTemplate
{
    public static DataTemplate BuildTemplate()
    {
        return new DataTemplate(() =>
        {
            var picker = new Picker
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Center
            };

            picker.SetBinding(Picker.ItemsSourceProperty, "Options");
            picker.SetBinding(Picker.TitleProperty, "Placeholder");
            // One-way, so the picker only reads Value; writing back is left to the handler below.
            picker.SetBinding(Picker.SelectedItemProperty, "Value", BindingMode.OneWay);
            picker.FontSize = ResourceHelper.GetDouble(StyleKeys.FontSizeBody);
            picker.TextColor = ResourceHelper.GetColor(StyleKeys.PrimaryColor);

            picker.SelectedIndexChanged += (s, e) =>
            {
                // Only changes made while the picker has focus are written back, so selection
                // shifts caused by Options or Value updates don't feed into Value again.
                if (picker.IsFocused)
                {
                    // Writes the chosen item straight to PageItem.ValueProperty on the context; a
                    // context that isn't a BindableObject is skipped.
                    var changedPicker = (Picker)s;
                    (changedPicker.BindingContext as BindableObject)?.SetValue(PageItem.ValueProperty, changedPicker.SelectedItem);
                }
            };

            var grid = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Auto },
                }
            };

            // With no position given, the picker goes into column 0, row 0, the Star column.
            grid.Add(picker);

            // Sits in the Auto column, and its command just calls Focus on the picker.
            LANBEROIcon DropDownButton = new()
            {
                ImageSource = "arrow_drop_down.png",
                HeightRequest = 45,
                WidthRequest = 45,
                Color = Colors.Transparent,
                BackgroundColor = Colors.Transparent,
                TintColor = ResourceHelper.GetColor(StyleKeys.BlackColor),
                Command = new Command(() => picker.Focus())
            };

            grid.Add(DropDownButton, 1, 0);

            DataTemplate template = new(() => grid);

            // Wraps the grid with the "Label" binding path and error display enabled.
            return FieldContainerTemplate.CreateFieldContainer(
                "Label",
                template,
                isContainer: false,
                showError: true
            );
        });
    }
}
