/*
 * Chooses the view for each entry in a page's item list: a PageItem supplies its own template,
 * with one shared default frame as the fallback, and any other object gets the text-field
 * template.
 */
using NORRIRA.Forms.Mobile.Infrastructure.Common.FormPages;
using NORRIRA.Forms.Mobile.Infrastructure.Common.DataTemplates.PageFieldsTemplate;
using LANBERO.Mobile.Infrastructure.Controls;
using Microsoft.Maui.Controls.Shapes;
using LANBERO.Mobile.Infrastructure.Common.Helpers;

namespace NORRIRA.Forms.Mobile.Infrastructure.Common.DataTemplates;

public class PageItemDataTemplateSelector : DataTemplateSelector
{
    private DataTemplate? defaultTemplate;

    public PageItemDataTemplateSelector()
    {
        BuildTemplates();
    }

    private void BuildTemplates()
    {
        // This template is built once per selector and reused for items that bring no template of
        // their own (bare check box and file items).
        defaultTemplate = new DataTemplate(() =>
        {
            // Resources are looked up each time a frame is created, not when the selector is
            // built, so the application's resource dictionary must hold both keys by then.
            var frame = new Microsoft.Maui.Controls.Border()
            {
                HeightRequest = 50,
                Stroke = (Brush)Microsoft.Maui.Controls.Application.Current.Resources["SecondaryBrush"],
                StrokeThickness = 2,
                BackgroundColor = (Color)Microsoft.Maui.Controls.Application.Current.Resources["Black"],
                StrokeShape = new RoundRectangle() { CornerRadius = new CornerRadius(20) },
                Padding = new Thickness(10),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Center,
                InputTransparent = true
            };

            // OneWay, so the item's IsVisible hides or shows the frame and the frame never writes
            // visibility back.
            frame.SetBinding(VisualElement.IsVisibleProperty, "IsVisible", BindingMode.OneWay);
            return frame;
        });
    }

    protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
    {
        if (item is PageItem pageItem)
        {
            // A template set on the item always wins; only a null one falls back to the default.
            return pageItem.DataTemplate ?? defaultTemplate;
        }

        return TextFieldTemplate.BuildTemplate();
    }
}
