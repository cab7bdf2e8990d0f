/*
 * MapFixture launches the maps server DLL from the solution's build output and reads the URL it
 * listens on into GOOGLE_MAPS_BASE_URL. It then boots the app at a fixed position and seeds three
 * jobs, one for each state, into the device store; Dispose kills the server process. MapJobsTests
 * shares that fixture through IClassFixture and drives the map tab: centring on the user, pins and
 * their state labels, the pin actions, the route menu, and address search. Descendants walks the
 * logical tree so the helpers can find controls, and Tap triggers an icon by its image file.
 */
using System.Diagnostics;
using System.Globalization;
using LANBERO.Mobile.Infrastructure.Controls;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Controls.Maps;
using MobileHost;
using NORRIRA.Forms.Mobile.Application.Common;
using NORRIRA.Forms.Mobile.Application.Common.Contexts.GoogleApi;
using NORRIRA.Forms.Mobile.Domain.Entities;
using NORRIRA.Forms.Mobile.Domain.Interfaces;
using NORRIRA.Forms.Mobile.Infrastructure.Views;

namespace NORRIRA.Forms.Mobile.App.Tests;

/// <summary>
/// The Google stand-in on a free 127.0.0.1 port (GOOGLE_MAPS_BASE_URL), and the mobile app started through its MauiProgram
/// on the device host at a set position, with three jobs in the device's store.
/// </summary>
public sealed class MapFixture : IDisposable
{
    /// <summary>
    /// The position the device reports. The centre check compares against it, and the seeded jobs
    /// lie close by.
    /// </summary>
    public const double Latitude = 52.2053, Longitude = 0.1218;
    private readonly Process _maps;

    public DeviceHost Device { get; }

    public MapFixture()
    {
        // Climbs from the output folder until it reaches the folder holding NORRIRA.Forms.sln.
        var root = AppContext.BaseDirectory;
        while (!File.Exists(Path.Combine(root, "NORRIRA.Forms.sln"))) root = Path.GetDirectoryName(Path.TrimEndingDirectorySeparator(root))!;
        // Takes the name of the folder above the output folder. For example,
        // ".../bin/Debug/net10.0/" is trimmed to ".../bin/Debug/net10.0", its parent is
        // ".../bin/Debug", and the result is "Debug".
        var configuration = Path.GetFileName(Path.GetDirectoryName(Path.TrimEndingDirectorySeparator(AppContext.BaseDirectory)));
        // "--port 0" lets the server choose a free port; its output is redirected so the address
        // can be read.
        _maps = Process.Start(new ProcessStartInfo("dotnet", [Path.Combine(root, "stubs", "GoogleMapsStandIn", "bin", configuration!, "net10.0", "GoogleMapsStandIn.dll"), "--port", "0"]) { RedirectStandardOutput = true })!;
        string? line;
        // Reads lines until the "Now listening on: " line; line is null if output ends first.
        while ((line = _maps.StandardOutput.ReadLine()) != null && !line.Contains("Now listening on: ")) { }
        Environment.SetEnvironmentVariable("GOOGLE_MAPS_BASE_URL", line!.Split("Now listening on: ")[1].Trim());
        // Keeps draining the process output in the background, so the child never stalls on a full
        // pipe.
        _ = _maps.StandardOutput.ReadToEndAsync();

        var folder = Directory.CreateTempSubdirectory("norrira-map-").FullName;
        Device = DeviceHost.Create(new DeviceSettings { AppDataDirectory = folder, PhotosDirectory = Path.Combine(folder, "photos"), Latitude = Latitude, Longitude = Longitude });
        Device.Dispatcher.Run(() => { Device.Start(); return Task.CompletedTask; });
        using var scope = Device.Services.CreateScope();
        // One job per state. The pin test expects only the Planned and InProgress jobs to show
        // until the completed switch is on.
        scope.ServiceProvider.GetRequiredService<IUnitOfWork>().GetRepository<Job>().Add(new[]
        {
            new Job { Name = "Boiler service", Latitude = 52.21, Longitude = 0.13, State = JobState.Planned },
            new Job { Name = "Roof repair", Latitude = 52.19, Longitude = 0.10, State = JobState.InProgress },
            new Job { Name = "Gutter clean", Latitude = 52.20, Longitude = 0.14, State = JobState.Completed },
        });
    }

    public void Dispose() => _maps.Kill();
}

/// <summary>Issue 9 jobs: the map tab, run from the app's start with its real view model, services and store.</summary>
public class MapJobsTests(MapFixture app) : IClassFixture<MapFixture>
{
    private void Wait(Func<bool> condition) => Assert.True(app.Device.Dispatcher.PumpUntil(condition, TimeSpan.FromSeconds(20)), "timed out");

    /// <summary>Shows the map tab afresh (it appears, as a tab tap would make it).</summary>
    private MapView ShowMap()
    {
        // Moving to tab 0 first and then to tab 2 makes the map appear afresh; the current page is
        // then the MapView.
        app.Device.ShowTab(0);
        app.Device.ShowTab(2);
        return (MapView)app.Device.CurrentPage;
    }

    /// <summary>
    /// Depth first: each child comes before its own descendants, and the starting element itself is
    /// not included.
    /// </summary>
    private static IEnumerable<Element> Descendants(Element element) =>
        ((IElementController)element).LogicalChildren.SelectMany(x => Descendants(x).Prepend(x));

    /// <summary>
    /// Single throws unless exactly one icon uses that image file.
    /// </summary>
    private static void Tap(MapView view, string icon) =>
        Descendants(view).OfType<LANBEROIcon>().Single(x => ((FileImageSource)x.ImageSource).File == icon).Command.Execute(null);

    /// <summary>
    /// Returns "near" or both locations, so a failed Assert.Equal shows the values. The tolerance
    /// is 1e-5 degrees on each axis.
    /// </summary>
    private static string Close(Location a, Location b) => Math.Abs(a.Latitude - b.Latitude) < 1e-5 && Math.Abs(a.Longitude - b.Longitude) < 1e-5 ? "near" : $"{a} vs {b}";

    [Fact]
    public void Centre_the_map_on_the_user()
    {
        app.Device.Dispatcher.Run(() =>
        {
            var map = ShowMap().MapControl;

            Assert.Equal("near", Close(new Location(MapFixture.Latitude, MapFixture.Longitude), map.VisibleRegion.Center));
            // A 1 km radius, compared to three decimal places.
            Assert.Equal(1, map.VisibleRegion.Radius.Kilometers, 3);
            return Task.CompletedTask;
        });
    }

    [Fact]
    public void Jobs_show_as_pins_with_their_state_and_a_pin_opens_details_and_navigation()
    {
        app.Device.Dispatcher.Run(() =>
        {
            var map = ShowMap().MapControl;

            // Labels carry a state mark; Order makes the comparison independent of pin order.
            Assert.Equal(["Boiler service [⌛]", "Roof repair [!]"], map.Pins.Select(x => x.Label).Order());
            var completed = Descendants(app.Device.CurrentPage).OfType<Microsoft.Maui.Controls.Switch>().Single();
            // Turning the switch on adds the completed job's pin, and it is turned off again
            // before the pin actions below.
            completed.IsToggled = true;
            Assert.Contains("Gutter clean [✓]", map.Pins.Select(x => x.Label));
            completed.IsToggled = false;
            var roof = map.Pins.Single(x => x.Label.StartsWith("Roof"));

            // Answers the action sheet that a marker click shows.
            DeviceServices.Answers.Enqueue("View Job Details");
            roof.SendMarkerClick();
            Wait(() => app.Device.CurrentPage is JobDetailsPage);
            var details = DeviceHost.TextsOf(app.Device.CurrentPage);
            Assert.Contains("Roof repair", details);
            Assert.Contains("In Progress ⌛", details);
            // Dismiss returns to the map.
            Descendants(app.Device.CurrentPage).OfType<Button>().Single(x => x.Text == "Dismiss").SendClicked();
            Wait(() => app.Device.CurrentPage is MapView);

            DeviceServices.Answers.Enqueue("Navigate");
            DeviceServices.Answers.Enqueue("Google Maps");
            var culture = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = new CultureInfo("de-DE"); // a comma decimal separator on the device
            try
            {
                roof.SendMarkerClick();
                Wait(() => DeviceServices.Launched.Any(x => x.StartsWith("comgooglemaps://")));
            }
            finally { CultureInfo.CurrentCulture = culture; }
            // Roof repair lies at 52.19, 0.10. Even under a comma culture, the address must read
            // "52.19,0.1", with dots and no trailing zero.
            Assert.EndsWith("daddr=52.19,0.1", DeviceServices.Launched.Last(x => x.StartsWith("comgooglemaps://")));
            return Task.CompletedTask;
        });
    }

    [Fact]
    public void Route_menu_plans_saves_resets_and_loads_the_optimised_route()
    {
        app.Device.Dispatcher.Run(async () =>
        {
            var view = ShowMap();
            var map = view.MapControl;
            // Returns null while no polyline is on the map.
            Polyline Line() => map.MapElements.OfType<Polyline>().SingleOrDefault();

            // "Plan Route" leads to a details page, and the map has no pins while it shows.
            DeviceServices.Answers.Enqueue("Plan Route");
            Tap(view, "route.png");
            Wait(() => app.Device.CurrentPage is JobDetailsPage);
            Assert.Empty(map.Pins);
            Descendants(app.Device.CurrentPage).OfType<Button>().Single(x => x.Text == "Dismiss").SendClicked();
            Wait(() => app.Device.CurrentPage is MapView);

            // The map is shown again before drawing, so the polyline icon acts on a fresh view.
            view = ShowMap();
            Tap(view, "polyline.png");
            Wait(() => Line() != null);
            var drawn = Line().Geopath.ToList();
            // The path starts at the user's position and then has one point per pin, ending at the
            // last pin.
            Assert.Equal(map.Pins.Count + 1, drawn.Count);
            Assert.Equal("near", Close(new Location(MapFixture.Latitude, MapFixture.Longitude), drawn[0]));
            Assert.Equal("near", Close(map.Pins[^1].Location, drawn[^1]));

            DeviceServices.Answers.Enqueue("Save Route");
            Tap(view, "route.png");
            var stored = app.Device.Services.GetRequiredService<IRoutePolylineRepository>();
            // Waits until the route saved under "test-route-1" holds as many points as were drawn.
            Wait(() => stored.GetByRouteIdAsync("test-route-1").Result?.DecodedPoints?.Count == drawn.Count);

            DeviceServices.Answers.Enqueue("Reset");
            Tap(view, "route.png");
            // Reset removes both the line and the pins.
            Wait(() => Line() == null);
            Assert.Empty(map.Pins);

            DeviceServices.Answers.Enqueue("Load Route");
            Tap(view, "route.png");
            Wait(() => Line() != null);
            // Zip pairs the drawn and loaded points by index, and each pair must be near.
            Assert.All(drawn.Zip(Line().Geopath), x => Assert.Equal("near", Close(x.First, x.Second)));
            await Task.CompletedTask;
        });
    }

    [Fact]
    public void Address_search_drops_a_pin_at_the_place_chosen()
    {
        app.Device.Dispatcher.Run(() =>
        {
            var view = ShowMap();
            // The steppers icon shows the address entries.
            Tap(view, "steppers.png");
            var start = Descendants(view).OfType<LANBEROEntry>().Single(x => x.Placeholder == "Start Address");
            var tap = start.GestureRecognizers.OfType<TapGestureRecognizer>().Single();
            // SendTapped is not public, so it is invoked by reflection with the entry as sender
            // and a null parameter, as a real tap would.
            tap.GetType().GetMethod("SendTapped", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)!
                .Invoke(tap, [start, null]);
            Wait(() => app.Device.CurrentPage is ApiAutoCompleteModal<Prediction>);

            var modal = (ApiAutoCompleteModal<Prediction>)app.Device.CurrentPage;
            Assert.Contains("Powered by Google", DeviceHost.TextsOf(modal));
            // A condition that is never true makes this pump for the whole second.
            app.Device.Dispatcher.PumpUntil(() => false, TimeSpan.FromSeconds(1)); // the user types once the modal's first (empty) search is answered
            var list = Descendants(modal).OfType<CollectionView>().Single();
            // The same list instance is read again below, so results must land in it rather than
            // in a replacement.
            var found = (IList<Prediction>)list.ItemsSource;
            modal.GetSearchEntry().Text = "luton";
            modal.GetSearchEntry().Text = ""; // cleared before the answer came: it must not fill the list
            // Pumps up to a second; if the stale "luton" answer filled the list, the next
            // assertion fails.
            app.Device.Dispatcher.PumpUntil(() => found.Count > 0, TimeSpan.FromSeconds(1));
            Assert.Empty(found);
            modal.GetSearchEntry().Text = "luton";
            Wait(() => found.Count > 0);
            Assert.Equal(["London Luton Airport (LTN), Airport Way, Luton, UK"], found.Select(x => x.Description));
            // Choosing a result closes the modal and returns to the map.
            list.SelectedItem = found[0];

            Wait(() => app.Device.CurrentPage is MapView);
            var pin = view.MapControl.Pins.Single(x => x.Label == found[0].Description);
            Assert.Equal("near", Close(new Location(51.8746915, -0.3683203), pin.Location));
            // The start entry then shows the chosen description.
            Assert.Equal(found[0].Description, start.DefaultText);

            var completed = Descendants(view).OfType<Microsoft.Maui.Controls.Switch>().Single();
            completed.IsToggled = true; // the jobs are pinned again; the place chosen stays
            completed.IsToggled = false;
            // The chosen place's pin must survive re-pinning the jobs.
            Assert.Contains(view.MapControl.Pins, x => x.Label == found[0].Description);
            Tap(view, "restart.png");
            return Task.CompletedTask;
        });
    }
}
