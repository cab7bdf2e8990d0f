/*
 * Hosts a map page that shows job pins, address pins picked by the user and a drawn route. The
 * constructor subscribes to the view model's route and job events, then builds the controls and
 * only afterwards places them in the layout. ConfigureMapContext must supply a MapViewContext
 * before the address list, autocomplete and route calculation can do real work. Until then the
 * list returns an empty page and GetPolyLine returns early. Map.Pins is the one pin collection
 * that job updates, address picks, route calculation and zooming all read and write.
 * _routePlanningMode decides which actions the route menu offers.
 */
using System.Net.Http.Json;
using System.ComponentModel;
using Microsoft.Maui.Controls.Maps;
using Map = Microsoft.Maui.Controls.Maps.Map;
using Microsoft.Maui.Maps;
using NORRIRA.Forms.Mobile.Infrastructure.Common;
using NORRIRA.Forms.Mobile.Infrastructure.Controls;
using NORRIRA.Forms.Mobile.Infrastructure.Services;
using NORRIRA.Forms.Mobile.Infrastructure.Views;
using NORRIRA.Forms.Mobile.Application.Common.Contexts.GoogleApi;
using NORRIRA.Forms.Mobile.Infrastructure.ViewModels;
using NORRIRA.Forms.Mobile.Domain.Entities;
using LANBERO.Mobile.Infrastructure.Common.Enums;
using LANBERO.Mobile.Infrastructure.Controls;
using LANBERO.Shared.Models;
using Microsoft.Maui.Graphics;

namespace NORRIRA.Forms.Mobile.Infrastructure.Views;

public partial class MapView : ContentPage, ITabItemPage
{
    /// <summary>
    /// Route workflow states. DisplayRouteOptions reads the current state to build its menu and
    /// sets the next state after each action, and ResetMap always returns it to None.
    /// </summary>
    public enum RouteMode
    {
        None,
        Planning,
        Editing,
        Viewing
    }
    
    /// <summary>
    /// Its Location starts at the device position (LoadUserLocation) and then follows the visible
    /// region's center (MapOnPropertyChanged). GetPolyLine uses that location as the route origin,
    /// and OnJobsUpdated excludes this pin when it removes job pins.
    /// </summary>
    private readonly Pin _centerPin;
    private PaginatedListItems _locationsItems;
    private LANBEROEntry _startAddressEntry;
    private LANBEROEntry _endAddressEntry;
    /// <summary>
    /// Assigned only by the first ConfigureMapContext call. Members that run earlier use
    /// null-conditional access on it or return early.
    /// </summary>
    private MapViewContext _mapViewContext;
    private readonly MapViewModel mapViewModel;
    private readonly MapPolylineService _polylineService;
    private Button _loadRouteBtn;
    private Switch _showCompletedSwitch;
    private MapService _mapService;
    private HorizontalStackLayout _buttonStack;
    private LANBEROIcon _mapOptionsBtn;
    private LANBEROIcon _startPointBtn;
    private LANBEROIcon _endPointBtn;
    private LANBEROIcon _newRouteBtn;
    private LANBEROIcon _editRouteBtn;
    private LANBEROIcon _resetMapBtn;
    private BottomSheetView _routeOptionsSheetView;
    /// <summary>
    /// Created in ConfigureMapContext from the context's API key. While it is null, GetPolyLine
    /// does nothing.
    /// </summary>
    private GoogleMapsDirectionsHelper _directionsHelper;
    private RouteMode _routePlanningMode = RouteMode.None;
    
    
    /// <summary>
    /// Exposes the map declared in XAML to other code, for example the polyline service that
    /// receives this page.
    /// </summary>
    public Map MapControl => Map;

    public MapView(MapViewModel mapViewModel)
    {
        // CreateControls has to run before SetupLayout, because SetupLayout adds
        // _showCompletedSwitch, _buttonStack, _loadRouteBtn and the icon buttons to layouts.
        // Reversing the two calls would add null children.
        InitializeComponent();
        BindingContext = mapViewModel;
        this.mapViewModel = mapViewModel;
        _polylineService = new MapPolylineService(this);
        _mapService = new MapService();
        mapViewModel.RoutePolylineLoaded += OnRoutePolylineLoaded;
        mapViewModel.JobsUpdated += OnJobsUpdated;
        _centerPin = new Pin
        {
            Label = "",
            Type = PinType.Place
        };
        CreateControls();
        SetupLayout();

        // Locations picked through the MapService, which DisplayRouteOptions hands to the route
        // planner, become pins. The handler contains no await, so AddPin runs synchronously when
        // the event fires.
        _mapService.AddLocationSelected += async (location) =>
        {
            AddPin(location);
        };
    }

    private void OnRoutePolylineLoaded(NORRIRA.Forms.Mobile.Domain.Entities.RoutePolyline routePolyline)
    {
        _polylineService.DrawPolyline(routePolyline);
    }

    /// <summary>
    /// The menu is built from the current mode, shown as an action sheet, and the chosen text is
    /// dispatched. Planning and Editing offer the same two actions. Choosing Cancel returns text
    /// that matches no case, so the mode does not change.
    /// </summary>
    private async Task DisplayRouteOptions()
    {
        var options = new List<string>();
    
        switch (_routePlanningMode)
        {
            case RouteMode.None:
                options.Add("Plan Route");
                options.Add("Load Route");
                break;
            
            case RouteMode.Planning:
                options.Add("Save Route");
                options.Add("Reset");
                break;
            
            case RouteMode.Editing:
                options.Add("Save Route");
                options.Add("Reset");
                break;
            
            case RouteMode.Viewing:
                options.Add("View List");
                options.Add("New Route");
                options.Add("Reset");
                break;
        }

        string result = await Microsoft.Maui.Controls.Application.Current?.MainPage?.DisplayActionSheet(
            "Route Options", "Cancel", null, options.ToArray());

        switch (result)
        {
            case "New Route":
                Console.WriteLine("New Route");
                // The planner is opened first and the map is cleared afterwards. ResetMap sets the
                // mode to None, so the Planning assignment has to come after it or it would be
                // lost.
                await _mapViewContext.LoadRoutePlanner(Microsoft.Maui.Controls.Application.Current?.Windows[0]?.Navigation, _mapService);
                ResetMap();
                _routePlanningMode = RouteMode.Planning;
                break;
            
            case "Plan Route":
                Console.WriteLine("New Route");
                await _mapViewContext.LoadRoutePlanner(Microsoft.Maui.Controls.Application.Current?.Windows[0]?.Navigation, _mapService);
                ResetMap();
                _routePlanningMode = RouteMode.Planning;
                break;
            
            case "Load Route":
                await ViewLatestRoute();
                break;
            
            case "Reset":
                ResetMap();
                break;
            
            case "Save Route":
                // Saves whatever RouteSegment holds, which is the result of the most recent
                // successful GetPolyLine.
                await mapViewModel.SaveTestRouteAsync(RouteSegment);
                _routePlanningMode = RouteMode.Viewing;
                break;
        }
    }

    private async Task ViewLatestRoute()
    {
        // Loads a fixed route id. The mode switches to Viewing only after the load task completes.
        await mapViewModel.LoadRouteAsync("test-route-1");
        _routePlanningMode = RouteMode.Viewing;
    }
    
    /// <summary>
    /// Replaces every job pin but keeps _centerPin and the address and route pins. The list is
    /// copied first so that Map.Pins is not changed while it is being enumerated.
    /// </summary>
    private void OnJobsUpdated(IEnumerable<Job> jobs)
    {
        var pins = Map.Pins.Where(p => p != _centerPin && p.BindingContext is Job).ToList();
        foreach (var pin in pins)
        {
            Map.Pins.Remove(pin);
        }

        foreach (var job in jobs)
        {
            var pin = new Pin
            {
                Label = job.Name,
                Location = new JobLocation(job.Latitude, job.Longitude, job.Name),
                Type = PinType.Place,
                BindingContext = job
            };
            
            // The label set in the initializer is overwritten here with a state marker. A Planned
            // job "A" becomes "A [⌛]", a Done job becomes "A [✓]", and any other state becomes "A
            // [!]".
            pin.Label = job.State switch
            {
                JobState.Planned => job.Name + " [⌛]",
                JobState.Done => job.Name + " [✓]",
                _ => job.Name + " [!]"
            };
            
            pin.MarkerClicked += async (s, args) =>
            {
                // Suppresses the platform info window so the action sheet below is the only
                // response to a tap.
                args.HideInfoWindow = true;

                // The job is read back from the tapped pin's BindingContext, so each handler acts
                // on its own pin's job.
                if (((Pin)s).BindingContext is Job jobDetails)
                {
                    var action = await Microsoft.Maui.Controls.Application.Current?.MainPage?.DisplayActionSheet(
                        $"Job: {jobDetails.Name}",
                        "Cancel",
                        null,
                        "View Job Details",
                        "Navigate"
                    );

                    switch (action)
                    {
                        case "View Job Details":
                            var jobDetailsPage = new JobDetailsPage(jobDetails);
                            await Microsoft.Maui.Controls.Application.Current?.MainPage?.Navigation.PushModalAsync(jobDetailsPage);
                            break;

                        case "Navigate":
                            string navApp = await Microsoft.Maui.Controls.Application.Current?.MainPage?.DisplayActionSheet(
                                "Choose Navigation App",
                                "Cancel",
                                null,
                                "Apple Maps",
                                "Google Maps"
                            );

                            switch (navApp)
                            {
                                case "Apple Maps":
                                    // FormattableString.Invariant keeps a dot as the decimal
                                    // separator, so 59.5 stays "59.5" rather than "59,5" under a
                                    // comma culture and the coordinate pair stays parseable.
                                    await Microsoft.Maui.ApplicationModel.Launcher.OpenAsync(
                                        FormattableString.Invariant($"http://maps.apple.com/?daddr={jobDetails.Latitude},{jobDetails.Longitude}")
                                    );
                                    break;

                                case "Google Maps":
                                    await Microsoft.Maui.ApplicationModel.Launcher.OpenAsync(
                                        FormattableString.Invariant($"comgooglemaps://?daddr={jobDetails.Latitude},{jobDetails.Longitude}")
                                    );
                                    break;
                            }
                            break;
                    }
                }
            };

            Map.Pins.Add(pin);
        }

        // Fits the region to every pin on the map, not only the new job pins.
        ResizeMapToPins();
    }

    /// <summary>
    /// Builds a square icon of iconSize on each side. TintColor and Color both take the given
    /// color, on a white background, and the icon is aligned to the top end of its container.
    /// </summary>
    private LANBEROIcon CreateNavButton(double iconSize, string iconName, Color color)
    {
        var button = new LANBEROIcon
        {
            ImageSource = iconName,
            TintColor = color
        };
        button.HeightRequest = iconSize;
        button.WidthRequest = iconSize; 
        button.Color = color; 
        button.BackgroundColor = Colors.White;
        button.VerticalOptions = LayoutOptions.Start;
        button.HorizontalOptions = LayoutOptions.End;
        button.Margin = new Thickness(0);
        return button;
    }

    private void RemovePin(LocationItem locationItem)
    {
        // A pin matches only when its label and both coordinates are exactly equal, so the
        // LocationItem must be built from the same values that created the pin. Every match is
        // removed, including duplicates, and no match leaves the map unchanged.
        var pinsToRemove = Map.Pins.Where(x => x.Label == locationItem.Name &&
                                               x.Location.Latitude == locationItem.Location.Latitude &&
                                               x.Location.Longitude == locationItem.Location.Longitude).ToList();
        foreach (var pin in pinsToRemove)
        {
            Map.Pins.Remove(pin);
        }
    }
    
    private void AddPin(LocationItem locationItem)
    {
        // Setting BindingContext to the LocationItem rather than a Job keeps this pin out of the
        // removal filter in OnJobsUpdated.
        var pin = new Pin
        {
            BindingContext = locationItem,
            Label = locationItem.Name,
            Type = PinType.Place,
            Location = locationItem.Location
        };
        Map.Pins.Add(pin);
    }

    private void AddPin(string label, double latitude, double longitude)
    {
        // Wraps the coordinates in a JobLocation, so the cast in GetPolyLine yields a value for
        // these pins.
        AddPin(new LocationItem()
        {
            Name= label,
            Location = new JobLocation(latitude, longitude, label)
        });
    }
    
    private void CreateControls()
    {
        // One size drives both the width and the height of every icon button.
        int iconSize = 45;
        
        // Initialize the buttons
        _resetMapBtn = CreateNavButton(iconSize, "restart.png", Colors.Black);
        _mapOptionsBtn = CreateNavButton(iconSize, "steppers.png", Colors.Black);
        // The command only starts ShowMapOptionsCommand and does not await it.
        _mapOptionsBtn.Command = new Command(() =>
        {
            mapViewModel.ShowMapOptionsCommand.ExecuteAsync(null);
        });
        _startPointBtn = CreateNavButton(iconSize, "location_on.png", Colors.ForestGreen);
        _editRouteBtn = CreateNavButton(iconSize, "polyline.png", Colors.Black);
        _endPointBtn = CreateNavButton(iconSize, "flag_circle.png", Colors.Red);
        _newRouteBtn = CreateNavButton(iconSize, "route.png", Colors.Black);
        // The route button opens the mode-dependent menu.
        _newRouteBtn.Command = new Command(async () => { await DisplayRouteOptions(); });
        
        // Gives the same full clear as the menu's Reset action.
        _resetMapBtn.Command = new Command(ResetMap);
        // Computing a route from the current pins is bound to the polyline icon.
        _editRouteBtn.Command = new Command(async () => await GetPolyLine());
        
        
        
        _buttonStack = new HorizontalStackLayout
        {
            Spacing = 10,
            HorizontalOptions = LayoutOptions.Center,
            Margin = new Thickness(0,40,10,0)
        };

        _loadRouteBtn = new Button
        {
            Text = "Load Route",
            HeightRequest = 40,
            WidthRequest = 110,
            BackgroundColor = Colors.Green,
            TextColor = Colors.White
        };
    // Loads the same fixed route id as ViewLatestRoute, but it leaves _routePlanningMode
    // unchanged.
    _loadRouteBtn.Clicked += async (s, e) => {
            await mapViewModel.LoadRouteAsync("test-route-1");
        };
        
        // The switch copies ShowCompletedJobs once at creation. After that, only the Toggled
        // handler keeps the two in step, and only from switch to view model.
        _showCompletedSwitch = new Switch
        {
            IsToggled = mapViewModel.ShowCompletedJobs,
            HorizontalOptions = LayoutOptions.Start
        };
        _showCompletedSwitch.Toggled += (s, e) =>
        {
            mapViewModel.ShowCompletedJobs = e.Value;
        };
        
    }
    
    /// <summary>
    /// Every pin's location is sent to the directions helper, including job pins and address pins,
    /// with _centerPin's location as the origin. Pins whose Location is not a JobLocation
    /// contribute null entries. The result is stored in RouteSegment, the context is reset, and the
    /// route is passed to the view model. Any exception shows an alert with its message, and that
    /// alert is not awaited.
    /// </summary>
    private async Task GetPolyLine()
    {
        if (_directionsHelper == null)
        {
            return;
        }
        
        try
        {
            var locationItems = Map.Pins
                .Select(x => x.Location as JobLocation)
                .ToList();
            RouteSegment = await _directionsHelper.GetOptimizedRouteAsync(
                locationItems, 
                _centerPin.Location);
            // The context is reset after the route is computed and before SetLine, so the next
            // context query starts fresh.
            _mapViewContext?.ResetContext(); 
            await mapViewModel.SetLine(RouteSegment);
        }
        catch (Exception e)
        {
            DisplayAlert("Error", "Unable to create route " + e.Message, "Ok");
            Console.WriteLine(e);
        }
    }

    /// <summary>
    /// Set by GetPolyLine and read by the Save Route action.
    /// </summary>
    public RouteSegment RouteSegment { get; set; }

    private void ResetMap()
    {
        // Removes every pin, including job pins. The next JobsUpdated event adds job pins again.
        Map.Pins.Clear();
        _polylineService.ClearPolyline();
        _mapViewContext?.ResetContext(); 
        // LoadUserLocation is async void, so the mode becomes None before the location arrives.
        LoadUserLocation();
        _routePlanningMode = RouteMode.None;
    }

    private void SetupLayout()
    {
        // Row 1 of the page grid holds the icon stack and two bottom sheets in the same cell. The
        // first sheet lists locations and the second holds the route options.
        var bottomSheetView = new BottomSheetView(Grid);
        bottomSheetView.SetValue(Grid.RowProperty, 1);
        
        var showCompletedLabel = new Label()
        {
            Text = "Show Completed Jobs",
            VerticalOptions = LayoutOptions.Center
        };
        var showCompletedRow = new HorizontalStackLayout()
        {
            Children = { _showCompletedSwitch, showCompletedLabel },
            Spacing = 10,
            HorizontalOptions = LayoutOptions.Start,
            HeightRequest = 60
        };
        var buttonsStackLayout = new VerticalStackLayout()
        {
            Spacing = 10,
            Margin = new Thickness(10)
        };

        
        // The route options sheet contains only the Load Route button, wrapped in _buttonStack.
        _buttonStack.Add(_loadRouteBtn);
        buttonsStackLayout.Add(_buttonStack);

        var stack = new VerticalStackLayout()
        {
            Spacing = 5,
            Margin = new Thickness(5),
            WidthRequest = 60,
            HorizontalOptions = LayoutOptions.End
        };

        Grid.Add(showCompletedRow, 0, 0);
        Grid.Add(stack, 0, 1);
        Grid.Add(bottomSheetView, 0, 1);
        
        _routeOptionsSheetView = new BottomSheetView(Grid);
        Grid.Add(_routeOptionsSheetView, 0, 1);
        
        _routeOptionsSheetView.SetContent(buttonsStackLayout);
        
        stack.Add(_newRouteBtn);
        stack.Add(_editRouteBtn);
        stack.Add(_resetMapBtn);
        stack.Add(_mapOptionsBtn);

        // Centering waits until the platform map handler is attached. The check skips the call
        // when the handler is being removed.
        Map.HandlerChanged += (_, _) =>
        {
            if (Map.Handler != null)
            {
                LoadUserLocation();
            }
        };

        // The handler reads _locationsItems when the event fires, so assigning that field further
        // down this method is early enough. Failures while showing or refreshing go to the console
        // only.
        mapViewModel.ShowMapOptionsEvent += async () =>
        {
            try
            {
                await bottomSheetView.ShowBottomSheet();
                await _locationsItems.RefreshCommand.ExecuteAsync(null);
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
        };
        
        // Its ItemTemplate is set later by ConfigureMapContext, from the context's ListItemView.
        _locationsItems = new PaginatedListItems();
        // Gives an empty page while _mapViewContext is null.
        _locationsItems.FetchItemsEvent +=async query => 
            await (_mapViewContext?.RunQuery(query) ?? Task.FromResult(new PaginatedList<object>([], 0, 1, 10)));
        _locationsItems.ItemView.ItemsLayout = new LinearItemsLayout(ItemsLayoutOrientation.Vertical)
        {
            ItemSpacing = 15,
        };
        _locationsItems.ItemView.VerticalScrollBarVisibility = ScrollBarVisibility.Never;
        _locationsItems.ItemView.SelectionMode = SelectionMode.None;
        // A two-row grid: the address entries take their natural height, and the list fills the
        // rest of the sheet.
        var grid = new Grid
        {
            RowSpacing = 15,
            RowDefinitions = new RowDefinitionCollection
            {
                new RowDefinition { Height = GridLength.Auto },
                new RowDefinition { Height = GridLength.Star }
            }
        };
        
        // BuildAddressSelection assigns _startAddressEntry and _endAddressEntry. It must run here,
        // before the gesture and focus handlers below use those fields.
        var addressSelectionStack = new StackLayout
        {
            Spacing = 10,
            Children =
            {
                new Label { Text = "Click on the start and end address to begin. End address is optional" },
                BuildAddressSelection()
            }
        };
        
        // Put your custom UI in the top row
        grid.Add(addressSelectionStack, 0, 0);
        // Put the list in the second row
        grid.Add(_locationsItems.ItemView, 0, 1);
        
        var tapGestureRecognizer = new TapGestureRecognizer
        {
            NumberOfTapsRequired = 1
        };
        // The start entry opens the autocomplete modal on a tap and on focus. The end entry opens
        // it only on focus.
        tapGestureRecognizer.Tapped += async (_, _) =>
        {
            OpenAutocompleteButton_Clicked(_startAddressEntry, EventArgs.Empty);
        }; 
        _startAddressEntry.GestureRecognizers.Add(tapGestureRecognizer);
        
        _startAddressEntry.HasFocus += async () =>
        {
            OpenAutocompleteButton_Clicked(_startAddressEntry, EventArgs.Empty);
        }; 
        _endAddressEntry.HasFocus += async () =>
        {
            OpenAutocompleteButton_Clicked(_endAddressEntry, EventArgs.Empty);
        }; 
            
        bottomSheetView.SetContent(grid);

        // Keeps _centerPin following the visible region.
        Map.PropertyChanged += MapOnPropertyChanged;
    }

    /// <summary>
    /// Only the first call has any effect; later calls are ignored even with a different context.
    /// It sets the list template, subscribes to selection events, and creates the directions helper
    /// with the context's API key.
    /// </summary>
    public void ConfigureMapContext(MapViewContext context)
    {
        if (_mapViewContext == null)
        {
            _mapViewContext = context;
            _locationsItems.ItemTemplate = _mapViewContext.ListItemView;
            _mapViewContext.ItemSelected += MapViewContextOnItemSelected;
            _mapViewContext.ItemUnSelected += MapViewContextOnItemUnSelected;
            _directionsHelper = new GoogleMapsDirectionsHelper(_mapViewContext.GetApiKey());
        }
    }

    /// <summary>
    /// Builds the same LocationItem shape as MapViewContextOnItemSelected, so RemovePin's
    /// label-and-coordinate match finds the pin added on selection. A prediction without a Location
    /// is ignored.
    /// </summary>
    private Task MapViewContextOnItemUnSelected(Prediction arg)
    {
        if (arg.Location == null) return Task.CompletedTask;
        
        LocationItem item = new LocationItem
        {
            Name = arg.Description,
            Location = new JobLocation()
            {
                JobName = arg.Description,
                JobId = arg.TrackingId,
                Latitude = arg.Location.Latitude,
                Longitude = arg.Location.Longitude
            }
        };
        RemovePin(item);
        return Task.CompletedTask;
    }

    /// <summary>
    /// Adds a pin for the selected prediction and refits the map. A prediction without a Location
    /// is ignored.
    /// </summary>
    private Task MapViewContextOnItemSelected(Prediction arg)
    {
        if (arg.Location == null) return Task.CompletedTask;
        
        LocationItem item = new LocationItem
        {
            Name = arg.Description,
            Location = new JobLocation()
            {
                JobName = arg.Description,
                JobId = arg.TrackingId,
                Latitude = arg.Location.Latitude,
                Longitude = arg.Location.Longitude
            }
        };
        AddPin(item);
        ResizeMapToPins();
        return Task.CompletedTask;
    }

    /// <summary>
    /// The map is centered on the pins' bounding box, with a radius equal to the distance from that
    /// center to the box's max-latitude/max-longitude corner plus 1 km. For pins at (0,0) and
    /// (0.2,0.2), the center is (0.1,0.1), that distance is about 15.7 km, and the radius is about
    /// 16.7 km. A single pin gives a 1 km radius, and no pins leave the region unchanged.
    /// </summary>
    private void ResizeMapToPins()
    {
        var pins = Map.Pins;

        if (!pins.Any()) return;

        var minLat = pins.Min(p => p.Location.Latitude);
        var maxLat = pins.Max(p => p.Location.Latitude);
        var minLon = pins.Min(p => p.Location.Longitude);
        var maxLon = pins.Max(p => p.Location.Longitude);

        var centerLat = (minLat + maxLat) / 2;
        var centerLon = (minLon + maxLon) / 2;

        var distance = Microsoft.Maui.Devices.Sensors.Location.CalculateDistance(
            new Microsoft.Maui.Devices.Sensors.Location(centerLat, centerLon),
            new Microsoft.Maui.Devices.Sensors.Location(maxLat, maxLon),
            DistanceUnits.Kilometers);

        var mapSpan = MapSpan.FromCenterAndRadius(
            new Microsoft.Maui.Devices.Sensors.Location(centerLat, centerLon),
            Microsoft.Maui.Maps.Distance.FromKilometers(distance + 1) // add buffer
        );

        Map.MoveToRegion(mapSpan);
    }

    /// <summary>
    /// Creates the start and end address entries and stores them in fields, then stacks them in two
    /// equal star rows with start above end.
    /// </summary>
    private Grid BuildAddressSelection()
    {
        var grid = new Grid();
        grid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Star) });
        grid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Star) });
        
        _startAddressEntry =  new LANBEROEntry
        {
            Placeholder = "Start Address",
            IconSource = "location_on.png",
            IconHorizontalPosition = IconHorizontalPosition.Start,
            ShowIcon = true,
            IsPassword = false
        };
        
        _endAddressEntry = new LANBEROEntry
        {
            Placeholder = "End Address",
            IconSource = "flag_circle.png",
            IconHorizontalPosition = IconHorizontalPosition.Start,
            ShowIcon = true,
            IsPassword = false
        };
        
        grid.Add(_startAddressEntry, 0, 0);
        grid.Add(_endAddressEntry,0,1);
        
        return grid;
    }

    private void MapOnPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == nameof(Map.VisibleRegion))
        {
            // Each visible-region change moves _centerPin to the new center, so later routes start
            // from wherever the map is centered.
            _centerPin.Location = Map.VisibleRegion.Center;
            Task.Run(async () =>
            {
                MainThread.BeginInvokeOnMainThread(() =>
                {
                });
            });
            
        }
    }
    
    /// <summary>
    /// Reverse-geocodes the point and formats the first placemark as "street number, locality,
    /// admin area, country". It returns an empty string when there is no placemark, and uses the
    /// default coordinates when called without arguments.
    /// </summary>
    private async Task<string> GetGeocodeReverseData(
        double latitude = 47.673988,
        double longitude = -122.121513)
    {
        var placemarks = await Geocoding.Default.GetPlacemarksAsync(latitude, longitude);
 
        var placemark = placemarks?.FirstOrDefault();

        if (placemark != null)
        {
            return
                $"{placemark.Thoroughfare} {placemark.SubThoroughfare}, {placemark.Locality}, {placemark.AdminArea}, {placemark.CountryName}";
        }

        return "";
    }

    /// <summary>
    /// Async void, so callers cannot await it or catch its later failures. It asks for location
    /// permission only when it is not already granted. On success it centers the map with a 1 km
    /// radius on the device and sets _centerPin. A denied permission, a null location or any
    /// exception each produce an alert instead.
    /// </summary>
    private async void LoadUserLocation()
    {
        try
        {
            var status = await Permissions.CheckStatusAsync<Permissions.LocationWhenInUse>();
            if (status != PermissionStatus.Granted)
            {
                status = await Permissions.RequestAsync<Permissions.LocationWhenInUse>();
            }

            if (status == PermissionStatus.Granted)
            {
                var location = await LocationService.GetCurrentLocationAsync();

                if (location != null)
                {
                    _centerPin.Location = location;
                    var mapCenter = new Microsoft.Maui.Devices.Sensors.Location(location.Latitude, location.Longitude);
                    var mapDistance = Microsoft.Maui.Maps.Distance.FromKilometers(1);

                    Map.MoveToRegion(MapSpan.FromCenterAndRadius(mapCenter, mapDistance));
                }
                else
                {
                    await DisplayAlert("Error", "Unable to fetch location.", "OK");
                }
            }
            else
            {
                await DisplayAlert("Permission Denied", "Location permission is required to show the map.", "OK");
            }
        }
        catch (Exception ex)
        {
            await DisplayAlert("Error", $"Location error: {ex.Message}", "OK");
        }
    }

    /// <summary>
    /// sender is the entry that receives the chosen text. Each suggestion row shows a checkbox
    /// beside its Description. Suggestions and place details both come from _mapViewContext. When a
    /// suggestion is picked, the entry's text is set, the place's coordinates are fetched, a pin is
    /// added and the map is refitted. If sender is not a LANBEROEntry, picking a suggestion does
    /// nothing.
    /// </summary>
    private async void OpenAutocompleteButton_Clicked(object sender, EventArgs e)
    {
        var modal = new ApiAutoCompleteModal<Prediction>()
        {
            Placeholder = "Search cities...",
            DataTemplate = new DataTemplate(() =>
            {
                var nameLabel = new Label
                {
                    VerticalOptions = LayoutOptions.Center,
                    LineBreakMode = LineBreakMode.NoWrap
                };
                CheckBox checkBox = new CheckBox()
                {
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.End,
                    IsChecked = false
                };
                checkBox.CheckedChanged += (o, args) => { }; 
                nameLabel.SetBinding(Label.TextProperty, "Description");
                
                var grid = new Grid()
                {
                    Children = { checkBox, nameLabel },
                    ColumnDefinitions =
                    {
                        new ColumnDefinition(GridLength.Auto),
                        new ColumnDefinition(GridLength.Star)
                    }
                };
                Microsoft.Maui.Controls.Grid.SetColumn(checkBox, 0);
                Microsoft.Maui.Controls.Grid.SetColumn(nameLabel, 1);
                
                return grid;
            })
        };

        modal.SuggestionsRequested += async query =>
        {
            return await _mapViewContext.GetSuggestions(query);
        };

        // Two-way binding ties the modal's selected suggestion to this page's SelectedItem
        // property.
        modal.SetBinding(AutocompleteModal.SelectedSuggestionProperty, new Binding("SelectedItem", source: this, mode: BindingMode.TwoWay));

        modal.SuggestionSelected += async item =>
        {
            if (sender is LANBEROEntry entry)
            {
                entry.DefaultText = item.Description;
                PlaceDetailsResponse locationDetails = await _mapViewContext.GetPlaceLocation(item.PlaceId);

                AddPin(item.Description, locationDetails.Result.Geometry.Location.Latitude,
                    locationDetails.Result.Geometry.Location.Longitude);

                ResizeMapToPins();
            }
        };

        // Show as modal page
        await Microsoft.Maui.Controls.Application.Current?.MainPage?.Navigation.PushModalAsync(modal);
    }

    /// <summary>
    /// Target of the modal's two-way SelectedSuggestion binding.
    /// </summary>
    public string SelectedItem { get; set; }

    /// <summary>
    /// The device's jobs are pinned first, so the user's position sets the region last.
    /// Only an exception thrown before LoadUserLocation's first await reaches this catch. Later
    /// failures are handled inside LoadUserLocation.
    /// </summary>
    public void TriggerOnAppearing()
    {
        mapViewModel.LoadJobs();
        try
        {
            LoadUserLocation();
        } catch
        {
        }
    }

    public void TriggerOnDisappearing()
    {

    }
}
