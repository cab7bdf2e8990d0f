// Stands in for the phone running the app (the platform head MAUI starts from): it starts the app's MauiProgram,
// creates its window, makes the shown page appear as a device would, and prints the texts of the page.
using System.Text;
using Microsoft.Maui.Dispatching;
using NORRIRA.Forms.Mobile.App;

namespace MobileHost;

public sealed class DeviceHost
{
    private static readonly HostDispatcher SharedDispatcher = new();

    private DeviceHost()
    {
    }

    public HostDispatcher Dispatcher => SharedDispatcher;
    public MauiApp MauiApp { get; private set; }
    public Application App { get; private set; }
    public Window Window { get; private set; }
    public IServiceProvider Services => MauiApp.Services;

    /// <summary>The page on top: a modal page, else the navigation's current page, else the shown tab.</summary>
    public Page CurrentPage
    {
        get
        {
            var navigation = Window.Page.Navigation;
            if (navigation.ModalStack.Count > 0)
            {
                return navigation.ModalStack[^1];
            }
            var page = navigation.NavigationStack.Count > 0 ? navigation.NavigationStack[^1] : Window.Page;
            return page is TabbedPage tabs ? tabs.CurrentPage : page;
        }
    }

    /// <summary>Installs the device stand-ins and the UI thread; call the rest inside Dispatcher.Run.</summary>
    public static DeviceHost Create(DeviceSettings settings)
    {
        DeviceServices.Install(settings);
        DispatcherProvider.SetCurrent(SharedDispatcher);
        return new DeviceHost();
    }

    /// <summary>Starts the app as the device would: its MauiProgram, its window, and the first tab appearing.</summary>
    public void Start()
    {
        MauiApp = MauiProgram.CreateMauiApp();
        foreach (var service in MauiApp.Services.GetServices<IMauiInitializeService>())
        {
            service.Initialize(MauiApp.Services);
        }
        App = MauiApp.Services.GetRequiredService<IApplication>() as Application;
        Window = (Window)((IApplication)App).CreateWindow(null);
        var navigationPage = (NavigationPage)Window.Page;
        navigationPage.Pushed += (_, e) => Appear(e.Page);
        navigationPage.Popped += (_, e) =>
        {
            e.Page.SendDisappearing();
            Appear(navigationPage.CurrentPage);
        };
        Appear(navigationPage);
        Appear(navigationPage.CurrentPage);
    }

    /// <summary>Shows the tab with this index, as a tap on the tab bar would.</summary>
    public void ShowTab(int index)
    {
        var tabs = (TabbedPage)((NavigationPage)Window.Page).RootPage;
        var old = tabs.CurrentPage;
        tabs.CurrentPage = tabs.Children[index];
        old.SendDisappearing();
        Appear(tabs.CurrentPage);
    }

    public void Appear(Page page)
    {
        page.SendAppearing();
        if (page is TabbedPage tabs && tabs.CurrentPage != null)
        {
            tabs.CurrentPage.SendAppearing();
        }
    }

    /// <summary>The texts the page shows: titles, labels, entries, buttons and pickers, in layout order, visible ones only.</summary>
    public static string TextsOf(Element element)
    {
        var text = new StringBuilder();
        Collect(element, text);
        return text.ToString();
    }

    private static void Collect(Element element, StringBuilder text)
    {
        if (element is VisualElement { IsVisible: false })
        {
            return;
        }
        var line = element switch
        {
            Page page when !string.IsNullOrEmpty(page.Title) => "# " + page.Title,
            Label label => label.Text,
            Button button => "[" + button.Text + "]",
            Entry entry => "<" + (string.IsNullOrEmpty(entry.Text) ? entry.Placeholder : entry.Text) + ">",
            Editor editor => "<" + (string.IsNullOrEmpty(editor.Text) ? editor.Placeholder : editor.Text) + ">",
            Picker picker => "<" + (picker.SelectedItem ?? picker.Title) + " v>",
            DatePicker datePicker => "<" + datePicker.Date?.ToString("yyyy-MM-dd") + ">",
            Switch toggle => toggle.IsToggled ? "(on)" : "(off)",
            _ => null
        };
        if (!string.IsNullOrWhiteSpace(line))
        {
            text.AppendLine(line);
        }
        if (element is ListView listView && listView.ItemsSource != null)
        {
            foreach (var item in listView.ItemsSource)
            {
                var cell = listView.ItemTemplate?.CreateContent() as ViewCell;
                if (cell != null)
                {
                    cell.BindingContext = item;
                    Collect(cell.View, text);
                }
                else
                {
                    text.AppendLine("- " + item);
                }
            }
        }
        foreach (var child in ((IElementController)element).LogicalChildren)
        {
            Collect(child, text);
        }
    }
}
