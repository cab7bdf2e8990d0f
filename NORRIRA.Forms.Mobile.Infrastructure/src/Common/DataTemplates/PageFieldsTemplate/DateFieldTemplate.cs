/*
 * Builds the date-field template: a transparent DatePicker two-way bound to the item's Value,
 * wrapped in the shared field container whose header binds the item's Label.
 */
using NORRIRA.Forms.Mobile.Infrastructure.Common.FormPages;

namespace NORRIRA.Forms.Mobile.Infrastructure.Common.DataTemplates.PageFieldsTemplate;

public static class DateFieldTemplate
{
    public static DataTemplate BuildTemplate()
    {
        return new DataTemplate(() =>
        {
            var datePicker = new DatePicker // Set up DatePicker
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Center,
                BackgroundColor = Colors.Transparent,
                HeightRequest = 40, // Consistent with entry height
                Margin = new Thickness(0),
            };

            datePicker.SetBinding(DatePicker.DateProperty, "Value", BindingMode.TwoWay);

            // Create the container
            var containerTemplate = new DataTemplate(() => datePicker);
            // Each run of the outer template makes a new picker, and this inner template hands
            // back that one instance, which the container asks for once.
            return FieldContainerTemplate.CreateFieldContainer("Label", containerTemplate);
        });
    }
}
