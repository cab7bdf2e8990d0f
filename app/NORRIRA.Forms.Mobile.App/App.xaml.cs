namespace NORRIRA.Forms.Mobile.App;

/// <summary>
/// The application: its resources (App.xaml) and one window, a navigation page over the tab host.
/// The tab host is resolved once the resources are in place, since its pages read them.
/// </summary>
public partial class App : Microsoft.Maui.Controls.Application
{
    private readonly IServiceProvider _services;

    public App(IServiceProvider services)
    {
        InitializeComponent();
        _services = services;
    }

    protected override Window CreateWindow(IActivationState? activationState) =>
        new Window(new NavigationPage(_services.GetRequiredService<HomePage>()));
}
