/*
 * Turns each entry of a field's action list into a 40x40 tappable icon, tinted black and aligned
 * to the end of the header row.
 */
using Microsoft.Maui.Controls;
using NORRIRA.Forms.Mobile.Infrastructure.Common.FormPages;
using LANBERO.Mobile.Infrastructure.Controls;
using LANBERO.Mobile.Infrastructure.Common.Helpers;
using Microsoft.Maui.Graphics;

namespace NORRIRA.Forms.Mobile.Infrastructure.Common.DataTemplates;

public class FieldActionTemplateSelector : DataTemplateSelector
{
    protected override DataTemplate? OnSelectTemplate(object item, BindableObject container)
    {
        // Builds a new template for each item, and its factory captures that item, so the icon
        // image and command are copied in when the content is created, not bound; later changes to
        // the item's properties do not reach an icon that already exists.
        if (item is FieldActionItem actionItem)
        {
            return new DataTemplate(() =>
            {
                return new LANBEROIcon
                {
                    ImageSource = actionItem.ActionIcon,
                    TintColor = ResourceHelper.GetColor(StyleKeys.BlackColor),
                    HeightRequest = 40,
                    WidthRequest = 40,
                    Color = Colors.Transparent,
                    BackgroundColor = Colors.Transparent,
                    Command = actionItem.ActionCommand,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.End,
                    Margin = new Thickness(10, 0)
                };
            });
        }

        return new DataTemplate();
    }
}
