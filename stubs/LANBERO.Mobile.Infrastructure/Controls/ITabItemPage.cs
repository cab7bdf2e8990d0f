// Stands in for the maker's tab page contract (LANBERO.Mobile.Infrastructure.Controls.ITabItemPage): the tab host tells a page when its tab shows or hides.
namespace LANBERO.Mobile.Infrastructure.Controls
{
    public interface ITabItemPage
    {
        void TriggerOnAppearing();
        void TriggerOnDisappearing();
    }
}
