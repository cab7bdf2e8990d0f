/*
 * Holds one shared instance of each selector, created in the static constructor when the class is
 * first used, so every list and field action bar that reads these properties reuses the same
 * selector objects.
 */
using NORRIRA.Forms.Mobile.Infrastructure.Common.DataTemplates;
using NORRIRA.Forms.Mobile.Infrastructure.Common.DataTemplates.PageFieldsTemplate;
using NORRIRA.Forms.Mobile.Infrastructure.Common.FormPages;
using LANBERO.Mobile.Infrastructure.Controls;
using Microsoft.Maui.Controls.Shapes;
using LANBERO.Mobile.Infrastructure.Common.Helpers;

namespace NORRIRA.Forms.Mobile.Infrastructure.Common.DataTemplates;

public static class TemplateSelectorFactory
{
    static TemplateSelectorFactory()
    {
        PageItemDataTemplateSelector = new PageItemDataTemplateSelector();
        FieldActionTemplateSelector = new FieldActionTemplateSelector();
    }

    public static PageItemDataTemplateSelector PageItemDataTemplateSelector { get; }

    public static FieldActionTemplateSelector FieldActionTemplateSelector { get; }
}
