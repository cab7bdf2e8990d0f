using NORRIRA.Forms.Mobile.Infrastructure.Common.FormPages;
using NORRIRA.Forms.Mobile.Infrastructure.Controls;

namespace NORRIRA.Forms.Mobile.Infrastructure.Common.DataTemplates.PageFieldsTemplate;

/// <summary>
/// Segment field: the segmented control over the options, its selection bound two-way to Value.
/// </summary>
public static class SegmentFieldDataTemplate
{
    public static DataTemplate BuildTemplate()
    {
        return new DataTemplate(() =>
        {
            var inputTemplate = new DataTemplate(() =>
            {
                var segment = new SegmentedControl();
                // Items first; a selected value that arrives before the items is selected once they arrive.
                segment.SetBinding(SegmentedControl.ItemsProperty, nameof(SingleChoicePageItem.Options));
                segment.SetBinding(SegmentedControl.SelectedValueProperty, new Binding(nameof(PageItem.Value), BindingMode.TwoWay));
                return segment;
            });
            return FieldContainerTemplate.CreateFieldContainer("Label", inputTemplate);
        });
    }
}
