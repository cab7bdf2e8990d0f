// Stands in for the phone running the app (the platform head MAUI starts from): it starts the app's MauiProgram,
// creates its window, makes the shown page appear as a device would, shows what the page shows, and takes a finger on it
// (tap, input, scroll) through the events and commands the platform raises.
using System.Globalization;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using Microsoft.Maui.Animations;
using Microsoft.Maui.Controls.Maps;
using Microsoft.Maui.Dispatching;
using NORRIRA.Forms.Mobile.App;
using Map = Microsoft.Maui.Controls.Maps.Map;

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
        App.Handler = new HostHandler(new MauiContext(new HostServices(MauiApp.Services, new AnimationManager(new HostDispatcher.HostTicker(Dispatcher)))));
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

    /// <summary>The platform's part of the application: the context its elements find, with the animations of the display.</summary>
    private sealed class HostHandler(IMauiContext context) : IElementHandler
    {
        public object PlatformView => null;
        public IElement VirtualView { get; private set; }
        public IMauiContext MauiContext => context;
        public void SetMauiContext(IMauiContext mauiContext) { }
        public void SetVirtualView(IElement view) => VirtualView = view;
        public void UpdateValue(string property) { }
        public void Invoke(string command, object args = null) { }
        public void DisconnectHandler() { }
    }

    private sealed class HostServices(IServiceProvider app, IAnimationManager animations) : IServiceProvider
    {
        public object GetService(Type type) => type == typeof(IAnimationManager) ? animations : app.GetService(type);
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

    /// <summary>A finger on the first thing shown with this text (else containing it): its button, tap gesture, row or pin.</summary>
    public bool Tap(string text)
    {
        var screen = Screen(CurrentPage).Where(x => x.Tap != null).ToList();
        var shown = screen.FirstOrDefault(x => string.Equals(x.Text, text, StringComparison.OrdinalIgnoreCase))
                    ?? screen.FirstOrDefault(x => x.Text?.Contains(text, StringComparison.OrdinalIgnoreCase) == true);
        shown?.Tap();
        return shown != null;
    }

    /// <summary>
    /// Input number N gets the value as a user gives it: focused first, then typed (entry, editor, search bar), picked
    /// (picker: an item's text; date picker: yyyy-MM-dd) or toggled (switch, check box: on/off), then left.
    /// </summary>
    public bool Set(int input, string value)
    {
        var element = Screen(CurrentPage).FirstOrDefault(x => x.Input == input)?.Element;
        if (element == null)
        {
            return false;
        }
        ((IView)element).IsFocused = true;
        switch (element)
        {
            case InputView view:
                view.Text = value;
                break;
            case Picker picker:
                picker.SelectedIndex = picker.Items.IndexOf(value);
                break;
            case DatePicker datePicker:
                datePicker.Date = DateTime.ParseExact(value, "yyyy-MM-dd", CultureInfo.InvariantCulture);
                break;
            case Switch toggle:
                toggle.IsToggled = value == "on";
                break;
            case CheckBox box:
                box.IsChecked = value == "on";
                break;
        }
        ((IView)element).IsFocused = false;
        return true;
    }

    /// <summary>The first list shown is scrolled to its end: each of its rows appears, as the platform raises it.</summary>
    public bool Scroll()
    {
        switch (FirstList(CurrentPage))
        {
            case ListView listView:
                foreach (var cell in listView.TemplatedItems.ToList())
                {
                    listView.SendCellAppearing(cell);
                }
                return true;
            case CollectionView list:
                list.SendScrolled(new ItemsViewScrolledEventArgs { LastVisibleItemIndex = list.ItemsSource.Cast<object>().Count() - 1 });
                list.SendRemainingItemsThresholdReached();
                return true;
        }
        return false;
    }

    private static Element FirstList(Element element) => element switch
    {
        VisualElement { IsVisible: false } => null,
        ListView or CollectionView => element,
        _ => ((IElementController)element).LogicalChildren.Select(FirstList).FirstOrDefault(x => x != null)
    };

    /// <summary>The texts the page shows, in layout order, visible ones only: one line per thing shown (see <see cref="Screen"/>).</summary>
    public static string TextsOf(Element element)
    {
        var text = new StringBuilder();
        foreach (var shown in Screen(element))
        {
            text.AppendLine(shown.Line);
        }
        return text.ToString();
    }

    /// <summary>
    /// What the page shows, as the lines printed: titles, labels, buttons ([text], or [image file name] for an icon),
    /// inputs numbered in order ("N &lt;text or placeholder&gt;", "N &lt;choice v&gt;", "N (on)", "N [x]"), list rows
    /// (ListView cells and CollectionView items, made from their templates as the platform would), and the map's pins and lines.
    /// Each line keeps what a finger on it does: the innermost button, tap gesture, row or pin it stands in.
    /// </summary>
    public static List<Shown> Screen(Element element)
    {
        var screen = new List<Shown>();
        Walk(element, null, screen);
        return screen;
    }

    public sealed record Shown(Element Element, string Line, string Text, Action Tap, int Input);

    private static void Walk(Element element, Action tap, List<Shown> screen)
    {
        if (element is VisualElement { IsVisible: false })
        {
            return;
        }
        tap = element switch
        {
            Button button => button.SendClicked,
            ImageButton button => button.SendClicked,
            CheckBox box => () => box.IsChecked = !box.IsChecked,
            View view when view.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault() is { } gesture =>
                () => SendTapped.Invoke(gesture, [view, null]),
            InputView or Picker or DatePicker => () => ((IView)element).IsFocused = true,
            _ => tap
        };
        var input = element is InputView or SearchBar or Picker or DatePicker or Switch or CheckBox ? screen.Count(x => x.Input > 0) + 1 : 0;
        var text = element switch
        {
            Page page => page.Title,
            Label label => label.Text,
            Button button => string.IsNullOrEmpty(button.Text) ? FileName(button.ImageSource) : button.Text,
            ImageButton button => FileName(button.Source),
            Image image => FileName(image.Source),
            InputView view => string.IsNullOrEmpty(view.Text) ? view.Placeholder : view.Text,
            Picker picker => (picker.SelectedItem ?? picker.Title) + " v",
            DatePicker datePicker => datePicker.Date?.ToString("yyyy-MM-dd"),
            Switch toggle => toggle.IsToggled ? "on" : "off",
            CheckBox box => box.IsChecked ? "x" : " ",
            Map map => map.VisibleRegion == null ? "map" : $"map at {map.VisibleRegion.Center.Latitude:0.#####}, {map.VisibleRegion.Center.Longitude:0.#####}",
            _ => null
        };
        if (!string.IsNullOrWhiteSpace(text) || input > 0)
        {
            var line = element switch
            {
                Page => "# " + text,
                Button or ImageButton or Image => "[" + text + "]",
                Map => "(" + text + ")",
                Switch => $"{input} ({text})",
                CheckBox => $"{input} [{text}]",
                _ when input > 0 => $"{input} <{text}>",
                _ => text
            };
            screen.Add(new Shown(element, line, text, tap, input));
        }
        switch (element)
        {
            case ListView listView:
                foreach (var (cell, index) in listView.TemplatedItems.Select((cell, index) => (cell, index)))
                {
                    Action row = () => listView.NotifyRowTapped(index, cell);
                    if (cell is ViewCell viewCell)
                    {
                        Walk(viewCell.View, row, screen);
                    }
                    else
                    {
                        screen.Add(new Shown(cell, "- " + cell.BindingContext, cell.BindingContext?.ToString(), row, 0));
                    }
                }
                return;
            case CollectionView list:
                foreach (var item in list.ItemsSource?.Cast<object>() ?? [])
                {
                    Walk(RowOf(list, item), () => list.SelectedItem = item, screen);
                }
                return;
            case Map map:
                foreach (var pin in map.Pins.ToList())
                {
                    screen.Add(new Shown(pin, "(pin) " + pin.Label, pin.Label, () => pin.SendMarkerClick(), 0));
                }
                foreach (var polyline in map.MapElements.OfType<Polyline>())
                {
                    screen.Add(new Shown(polyline, $"(line) {polyline.Geopath.Count} points", null, null, 0));
                }
                return;
        }
        foreach (var child in ((IElementController)element).LogicalChildren)
        {
            Walk(child, tap, screen);
        }
    }

    private static readonly MethodInfo SendTapped =
        typeof(TapGestureRecognizer).GetMethod("SendTapped", BindingFlags.Instance | BindingFlags.NonPublic);

    private static readonly ConditionalWeakTable<CollectionView, Dictionary<object, View>> Rows = new();

    /// <summary>The view a CollectionView shows for an item: made once from its template, bound to the item, under the list.</summary>
    private static View RowOf(CollectionView list, object item)
    {
        var rows = Rows.GetOrCreateValue(list);
        if (!rows.TryGetValue(item, out var row))
        {
            var template = list.ItemTemplate is DataTemplateSelector selector ? selector.SelectTemplate(item, list) : list.ItemTemplate;
            row = template?.CreateContent() as View ?? new Label { Text = item?.ToString() };
            row.BindingContext = item;
            row.Parent = list;
            rows[item] = row;
        }
        return row;
    }

    private static string FileName(ImageSource source) =>
        source is FileImageSource { File: { } file } ? Path.GetFileNameWithoutExtension(file) : null;
}
