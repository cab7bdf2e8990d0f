
namespace NORRIRA.Forms.Mobile.Infrastructure.Common.DataTemplates.PageFieldsTemplate;

/// <summary>
/// Provides a reusable DataTemplate for "Section" pages, ensuring consistent UI and dynamic child display.
/// </summary>
public static class SectionTemplate
{
    /// <summary>
    /// Builds a DataTemplate that renders a vertical StackLayout of child items followed by a separator line.
    /// Each child is rendered through TemplateSelectorFactory, which selects the correct template
    /// based on field type at runtime.
    /// </summary>
    /// <returns>The constructed DataTemplate for SectionTemplate.</returns>
    public static DataTemplate BuildTemplate()
    {
        // Each instantiation creates its own grid, stack and divider, so sections on the same page
        // never share views.
        return new DataTemplate(() =>
        {
            Grid itemsGrid = new()
            {
                RowSpacing = 10,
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

            itemsGrid.Add(itemContainerLayout, 0, 0);

            BoxView spliterBox = new()
            {
                HeightRequest = 1,
                HorizontalOptions = LayoutOptions.Fill,
                BackgroundColor = Colors.Black,
            }; 
            // The one-pixel divider goes in the Auto row under the children, 10 units below them
            // because of RowSpacing.
            itemsGrid.Add(spliterBox, 0, 1);

            // Bind the children collection and use TemplateSelectorFactory to select the right template for each item
            itemContainerLayout.SetBinding(BindableLayout.ItemsSourceProperty, "Children", BindingMode.OneWay);
            // Nested sections reuse this same selector, so sections can contain further sections.
            BindableLayout.SetItemTemplateSelector(itemContainerLayout, TemplateSelectorFactory.PageItemDataTemplateSelector);
            DataTemplate template = new(() => itemsGrid);

            // Container template for each child
            return FieldContainerTemplate.CreateFieldContainer(
                labelBindingPath: "Label",
                template,
                isContainer: true, 
                showError: false,
                isSectionHeader: true
            );
        });
    }
}
