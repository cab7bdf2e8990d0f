/*
 * Builds the toggle-field template: a row holding a bold label that wraps, bound to the item's
 * Placeholder, a transparent spacer and a Switch two-way bound to Value, all set inside the shared
 * field container whose header binds Label.
 */
using Microsoft.Maui.Controls;
using NORRIRA.Forms.Mobile.Infrastructure.Common.FormPages;

namespace NORRIRA.Forms.Mobile.Infrastructure.Common.DataTemplates.PageFieldsTemplate;

public static class ToggleFieldTemplate
{
    public static DataTemplate BuildTemplate()
    {
        return new DataTemplate(() =>
        {
            // Create a grid: [ Label | Fill- BoxView | Toggle ]
            var grid = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Auto },               // Label
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }, // BoxView
                    new ColumnDefinition { Width= GridLength.Auto }                 // Switch
                },
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Fill,
                Padding = new Thickness(0, 5, 10, 5),
            };

            // This label shows Placeholder beside the switch, while the container header above
            // shows the Label property, so one item can show two separate texts.
            var label = new Label
            {
                VerticalOptions = LayoutOptions.Center,
                FontAttributes = FontAttributes.Bold,
                LineBreakMode = LineBreakMode.WordWrap,
            };

            label.SetBinding(Label.TextProperty, "Placeholder");

            // The spacer fills the star column, which pushes the Switch to the right edge whatever
            // the label's length.
            var boxView = new BoxView
            {
                BackgroundColor = Colors.Transparent,
                HorizontalOptions = LayoutOptions.FillAndExpand,
            };

            var toggle = new Switch
            {
                VerticalOptions = LayoutOptions.Center,
            };
            toggle.SetBinding(Switch.IsToggledProperty, "Value", BindingMode.TwoWay);

            grid.Add(label, 0, 0);
            grid.Add(boxView, 1, 0);
            grid.Add(toggle, 2, 0);

            // Create an instance of the inner DataTemplate for toggling functionality
            var toggleTemplate = new DataTemplate(() =>
            {
                return grid;
            });
            
            // Wrap as a container template
            return FieldContainerTemplate.CreateFieldContainer("Label", toggleTemplate);
        });
    }
}
