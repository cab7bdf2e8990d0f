using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using NORRIRA.Forms.Mobile.Infrastructure.Common.Converters;
using NORRIRA.Forms.Mobile.Infrastructure.Common.DataTemplates;
using NORRIRA.Forms.Mobile.Infrastructure.Common.FormPages;
using LANBERO.Mobile.Infrastructure.Common.Helpers;

namespace NORRIRA.Forms.Mobile.Infrastructure.Common.DataTemplates.PageFieldsTemplate;

/// <summary>
/// Wraps any input in one layout: row 0 holds the bound label with action icons on the right, row 1
/// holds the framed input.
/// </summary>
public static class FieldContainerTemplate
{
    /// <param name="inputTemplate">
    /// This DataTemplate is an important part of what lets us reuse the same visual wrapper (label + input + error) for many types of field, not just Entry.
    /// Examples of inputTemplate could be:
    /// - An Entry-based DataTemplate.
    /// - A DatePicker-based DataTemplate.
    /// - Etc.
    /// </param>
    /// <param name="labelBindingPath">
    /// A path to a property (e.g. "PlaceholderLabel").
    /// </param>
    /// <returns>
    /// A View that is the wrapper Grid with a label on top, the input below it, 
    /// and an error message at the bottom if relevant.
    /// </returns>
    public static View CreateFieldContainer(
        string labelBindingPath,
        DataTemplate inputTemplate,
        bool isContainer = false,
        bool showError = true,
        bool isSectionHeader = false) // New parameter for Section headers
    {

// If Application.Current or the "Black" resource is missing, the null-forgiving use below throws.
var colorValue = (Microsoft.Maui.Controls.Application.Current?.Resources["Black"] as Color);

// 1) Create a border to visually frame label + field
var borderContainer = new Microsoft.Maui.Controls.Border
{
    Stroke = new SolidColorBrush(colorValue!.WithAlpha(0.1f)),
    StrokeThickness = isContainer ? 0 : 1, // Remove border for container
    BackgroundColor = isContainer ? Colors.Transparent : Colors.White.WithAlpha(0.3f),// Remove background for containers
    StrokeShape = new RoundRectangle
    {
        CornerRadius = new CornerRadius(isContainer ? 8 : 8)
    },
    Padding = isContainer ? new Thickness(0) : new Thickness(10), // Remove inner padding for containers
    HorizontalOptions = LayoutOptions.Fill, // Stretch inner content
    VerticalOptions = LayoutOptions.Center,
};

// 2) Label that sits at the top
var label = new Label
{
    HorizontalOptions = LayoutOptions.Fill,
    VerticalOptions = LayoutOptions.Center,
    HorizontalTextAlignment = TextAlignment.Start,
    FontAttributes = FontAttributes.Bold,
    Style = Microsoft.Maui.Controls.Application.Current?.Resources[isSectionHeader ? StyleKeys.H3Style : StyleKeys.H5Style] as Style,
    Padding = new Thickness(5,10,10,5),
};

// An empty or blank path leaves the label without text, so the header row still exists but shows
// nothing.
if (!string.IsNullOrWhiteSpace(labelBindingPath))
{
    label.SetBinding(Label.TextProperty, new Binding(labelBindingPath));
}

// 3) The actual input template content (entry, date picker, etc.)
var content = (View)inputTemplate.CreateContent();

// 4) Main grid that contains the label + Action Bar + input
var mainGrid = new Grid();
mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto }); // Row for Label + Action Bar
mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto }); // Row for Input Content

// Create Row 0: Label + Action Bar
var headerGrid = new Grid();
// The label takes the remaining width and the icons size to their content, so long labels wrap
// before the icons move.
headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star }); // Label
headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto }); // Action Icons

// Add Label to Row 0
headerGrid.Add(label);

// Action Bar for Icons inside the same Grid
var actionBar = new HorizontalStackLayout
{
    Spacing = 5
};

// Bind Action Icons to Field
actionBar.SetBinding(BindableLayout.ItemsSourceProperty, new Binding("Actions"));
// The shared selector draws one icon per entry in the field's Actions list.
actionBar.SetValue(BindableLayout.ItemTemplateSelectorProperty, 
    TemplateSelectorFactory.FieldActionTemplateSelector);

headerGrid.Add(actionBar, row: 0, column: 1);

// Add Row 0 (Label + Action Bar) to Main Grid
mainGrid.Children.Add(headerGrid);
// The header and input rows are both Auto height, so the frame grows with its content.
Grid.SetRow(headerGrid, 0);

// Add Row 1 (Input Field) to Main Grid
mainGrid.Children.Add(borderContainer);
Grid.SetRow(borderContainer, 1);

// Assign Actual UI Content
borderContainer.Content = content;

// 5. Bind the container to the IsVisible property
mainGrid.SetBinding(Grid.IsVisibleProperty, "IsVisible");

// 6. Bind the error state to the border's stroke if showing those
if (showError)
{
    // This binding replaces the fixed stroke set above, so with showError the converter alone
    // decides the border colour from HasError.
    borderContainer.SetBinding(Microsoft.Maui.Controls.Border.StrokeProperty, new Binding("HasError", BindingMode.OneWay, new StrokeBrushConverter()));
}

// The returned grid inherits the item's BindingContext, so every path above resolves against the
// field item.
return mainGrid;
}
}
