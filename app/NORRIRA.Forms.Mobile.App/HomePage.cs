using LANBERO.Mobile.Infrastructure.Controls;
using NORRIRA.Forms.Mobile.Infrastructure.Views;

namespace NORRIRA.Forms.Mobile.App;

/// <summary>
/// The tab host: the device's forms, the server's forms and the map; each tab page is told when it shows or hides.
/// </summary>
public class HomePage : TabbedPage
{
    private Page? _shown;

    public HomePage(FormView formView, FormsListView formsListView, MapView mapView)
    {
        formView.Title = "My Forms";
        formsListView.Title = "Forms";
        mapView.Title = "Map";
        Children.Add(formView);
        Children.Add(formsListView);
        Children.Add(mapView);
        CurrentPageChanged += (_, _) => TabChanged();
        Appearing += (_, _) => TabChanged();
    }

    private void TabChanged()
    {
        if (_shown == CurrentPage)
        {
            return;
        }
        (_shown as ITabItemPage)?.TriggerOnDisappearing();
        _shown = CurrentPage;
        (_shown as ITabItemPage)?.TriggerOnAppearing();
    }
}
