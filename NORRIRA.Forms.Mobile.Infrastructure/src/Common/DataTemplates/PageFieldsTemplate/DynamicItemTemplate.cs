/*
 * Builds the row view for a text item in a scrolling list: a bordered Entry two-way bound to the
 * item's Text. When the Entry gains focus, it scrolls the CollectionView that holds it so that the
 * item sits in the middle.
 */
using NORRIRA.Forms.Mobile.Infrastructure.Common.Converters;

namespace NORRIRA.Forms.Mobile.Infrastructure.Common.DataTemplates.PageFieldsTemplate;

public class DynamicItemTemplate : DataTemplate
{
    public DynamicItemTemplate() : base(CreateTemplate)
    { }

    private static View CreateTemplate()
    {
        var grid = new Grid
        {
            HeightRequest = 60,
            Padding = 5
        };

        // Entry Field (Without Label)
        var entry = new Entry
        {
            Placeholder = "Enter text...",
            HorizontalOptions = LayoutOptions.FillAndExpand
        };
        entry.SetBinding(Entry.TextProperty, "Text", BindingMode.TwoWay);

        // Border Wrapping Entry
        var border = new Border
        {
            BackgroundColor = Colors.LightGray,
            Stroke = Colors.DarkGray,
            StrokeThickness    = 1,
            Content = entry,
            Padding    = 5
        };

        // Add Entry Frame to Grid
        grid.Children.Add(border);

        // Optional Interaction Logic
        entry.Focused += (sender, e) =>
        {
            ((Entry)sender).Focus();
            // Runs on every focus of this entry, so returning to a field re-centres it each time.
            ScrollToItemInView(sender);
        };

        return grid;
    }

    private static void ScrollToItemInView(object sender, BindableObject container = null)
    {
        var entry = (Entry)sender;
        var collectionView = FindParentCollectionView(entry);
        if (collectionView != null)
        {
            // The index comes from copying ItemsSource into a list and matching the entry's
            // BindingContext by equality, so with duplicate items the first match wins; a context
            // that is not in the list gives -1.
            var itemIndex = collectionView.ItemsSource.Cast<object>().ToList()
                .IndexOf(entry.BindingContext); // Get item index in list
            collectionView.ScrollTo(itemIndex, position: ScrollToPosition.Center);
        }
    }

    /// <summary>
    /// Walks up the Parent chain from the entry and returns the nearest CollectionView ancestor, or
    /// null when there is none, in which case no scrolling happens.
    /// </summary>
    private static CollectionView FindParentCollectionView(Element element)
    {
        while (element != null)
        {
            if (element is CollectionView collectionView)
                return collectionView;

            element = element.Parent;
        }
        return null;
    }
}
