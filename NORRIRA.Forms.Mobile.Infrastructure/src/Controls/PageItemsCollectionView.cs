/*
 * Sets up a non-selectable vertical list whose rows come from the shared page-item template
 * selector, spaced 20 apart with an always-visible scroll bar.
 */
using NORRIRA.Forms.Mobile.Infrastructure.Common.DataTemplates;

namespace NORRIRA.Forms.Mobile.Infrastructure.Controls;

public class PageItemsCollectionView : CollectionView
{
    public PageItemsCollectionView()
    {
        SelectionMode = SelectionMode.None;
        ItemTemplate = TemplateSelectorFactory.PageItemDataTemplateSelector;
        VerticalScrollBarVisibility =  ScrollBarVisibility.Always;
        Margin = new Thickness(10);
        ItemsLayout = new LinearItemsLayout(ItemsLayoutOrientation.Vertical)
        {
           
            ItemSpacing = 20
        };
        
        
    }
}
