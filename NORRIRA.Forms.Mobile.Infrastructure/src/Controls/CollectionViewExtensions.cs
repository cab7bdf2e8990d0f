namespace NORRIRA.Forms.Mobile.Infrastructure.Controls
{
    /// <summary>
    /// The platforms other than iOS find no item element, as on iOS.
    /// </summary>
    public static class CollectionViewExtensions
    {
        public static VisualElement FindItemVisualElement(this CollectionView collectionView, object item) => null;
    }
}
