using LANBERO.Mobile.Infrastructure.Common.Helpers;
using LANBERO.Mobile.Infrastructure.Controls;

namespace NORRIRA.Forms.Mobile.Infrastructure.Common.DataTemplates.PageFieldsTemplate;

/// <summary>
/// Provides a reusable DataTemplate for Multi Section pages, ensuring consistent UI and dynamic child display.
/// Uses TemplateSelectorFactory to render each child field according to its type.
/// </summary>
public static class MultiSectionTemplate
{
    /// <summary>
    /// Builds a DataTemplate that renders a vertical StackLayout of items using TemplateSelectorFactory.
    /// </summary>
    /// <returns>Returns a fully configured DataTemplate for Multi Section pages.</returns>
    public static DataTemplate BuildTemplate()
    {
        // Repeatable section: child fields stacked vertically, then a footer row with an add
        // button over a divider line.
        return new DataTemplate(() =>
        {
            Grid itemsGrid = new()
            {
                RowSpacing = 0,
                BackgroundColor = Colors.Transparent,
                RowDefinitions =
                { 
                    new RowDefinition { Height = GridLength.Star},
                    new RowDefinition { Height = GridLength.Auto},
                }
            };

            // Root vertical container for the items
            StackLayout itemContainerLayout = new()
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                Orientation = StackOrientation.Vertical,
                Spacing = 15,
                BackgroundColor = Colors.Transparent,
            };

            // Row 0 is star height, so the children take all space the footer row does not need.
            itemsGrid.Add(itemContainerLayout, 0, 0);

            // Background strip for the footer; it fills row 1 behind the add button and the
            // divider.
            BoxView horizontalSpliterBox = new()
            {
                VerticalOptions = LayoutOptions.Fill,
                HorizontalOptions = LayoutOptions.Fill,
                BackgroundColor = Colors.WhiteSmoke,
            };

            itemsGrid.Add(horizontalSpliterBox, 0, 1);

            var addChildButton = new LANBEROIcon()
            {
                ImageSource = "add.png",
                TintColor = Colors.Black,
                HeightRequest = 35,
                WidthRequest = 35,
                Color = Colors.Transparent,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.End,
                Margin = 10,
            };
            addChildButton.SetBinding(LANBEROIconProperties.CommandProperty, "AddChildCommand");
            // The add button, the background box and the divider all sit in row 1 and overlap; the
            // divider's End alignment puts it at the bottom of the row.
            itemsGrid.Add(addChildButton, 0, 1);
            BoxView spliterBox = new()
            {
                HeightRequest = 1,
                HorizontalOptions = LayoutOptions.Fill,
                BackgroundColor = Colors.Black,
                VerticalOptions = LayoutOptions.End,
            };

            // Bind the children collection and use TemplateSelectorFactory to select the right template for each item
            itemContainerLayout.SetBinding(BindableLayout.ItemsSourceProperty, "Children", BindingMode.OneWay);
            itemsGrid.Add(spliterBox, 0, 1);
            // The selector picks each child's template by field type, so nested sections and other
            // fields render the same way as top-level ones.
            BindableLayout.SetItemTemplateSelector(itemContainerLayout, TemplateSelectorFactory.PageItemDataTemplateSelector);
            DataTemplate template = new(() => itemsGrid);

            // Container template for each child
            return FieldContainerTemplate.CreateFieldContainer(
                labelBindingPath: null,
                template,
                isContainer: true,
                showError: false
            );
        });
    }
}
