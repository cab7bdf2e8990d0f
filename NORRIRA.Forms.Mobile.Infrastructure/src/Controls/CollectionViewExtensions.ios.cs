/*
 * Adds a lookup on a MAUI CollectionView for an item's VisualElement on iOS; every path through
 * the method returns null.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Platform;
using UIKit;


namespace NORRIRA.Forms.Mobile.Infrastructure.Controls
{
    public static class CollectionViewExtensions
    {
        public static VisualElement FindItemVisualElement(this CollectionView collectionView, object item)
        {
            // Only a ScrollViewHandler exposes the native UIScrollView read here.
            if (collectionView.Handler is Microsoft.Maui.Handlers.ScrollViewHandler scrollViewHandler)
            {
                UIScrollView nativeScrollView = scrollViewHandler.PlatformView;
            }
            return null;
        }
    }
}
