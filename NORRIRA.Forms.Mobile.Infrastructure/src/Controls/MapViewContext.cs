/*
 * Fetches Google Places autocomplete suggestions and place details over HTTP and reads the JSON
 * case-insensitively. It also builds a list row whose checkbox reports a suggestion being picked
 * or dropped through two async events. Derived contexts can override the key lookup, reset,
 * route-planner navigation, paged query and row template. In the base class, reset does nothing
 * and the query returns an empty page. One HttpClient per instance serves both requests.
 */
using System.Net.Http;
using System.Text;
using System.Text.Json;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Devices;
using NORRIRA.Forms.Mobile.Application.Common.Contexts.GoogleApi;
using NORRIRA.Forms.Mobile.Domain.Entities;
using NORRIRA.Forms.Mobile.Infrastructure.Services;
using NORRIRA.Forms.Mobile.Infrastructure.Views;
using LANBERO.Mobile.Infrastructure.Common.Helpers;
using LANBERO.Shared.Models;

namespace NORRIRA.Forms.Mobile.Infrastructure.Controls;

public class MapViewContext
{
    private const string ApiKey = "YOUR_GOOGLE_API_KEY";
    /// <summary>
    /// Autocomplete path appended to the shared base URL; GetSuggestions adds the query string.
    /// </summary>
    protected static string GooglePlacesUrl => $"{GoogleMapsDirectionsHelper.BaseUrl}/maps/api/place/autocomplete/json";
    public event Func<Prediction, Task>? ItemSelected;
    public event Func<Prediction, Task>? ItemUnSelected;
    /// <summary>
    /// Factory a list calls to create each row; the constructor points it at BuildTemplate, so a
    /// derived override is used.
    /// </summary>
    public Func<View> ListItemView { get; set; }
    protected HttpClient client = new HttpClient();
    public MapViewContext()
    {
        ListItemView = BuildTemplate;
    }

    /// <summary>
    /// Only GetPlaceLocation reads the key through this method; GetSuggestions uses the constant
    /// directly.
    /// </summary>
    public virtual string GetApiKey()
    {
        return ApiKey;
    }

    public virtual void ResetContext()
    {
        
    }

    /// <summary>
    /// Opens JobDetailsPage modally for a locally built OnSite job and returns a completed task
    /// without waiting for the push.
    /// </summary>
    public virtual Task LoadRoutePlanner(INavigation navigation, MapService mapService)
    {
        var page = new JobDetailsPage(new Job()
        {
            State = JobState.OnSite,
            Latitude = 0,
            Longitude = 0,
            Name = "testjob",
            Id = "123456",
            CreatedAt = DateTime.Now
        });
        navigation.PushModalAsync(page);

        return Task.CompletedTask;
    }

    public virtual Task<PaginatedList<object>> RunQuery(FetchQuery query)
    {
        // Returns an empty read-only page whatever the query.
        return Task.FromResult(new PaginatedList<object>(new List<object>().AsReadOnly(),0,1,10));
    }

    public virtual async Task<Prediction[]?> GetSuggestions(string query)
    {
        var urlBuilder = new StringBuilder();
        urlBuilder.Append(GooglePlacesUrl);
        urlBuilder.Append("?input=");
        // A null query is sent as empty input; escaping turns "10 Downing St" into
        // 10%20Downing%20St.
        urlBuilder.Append(Uri.EscapeDataString(query ?? ""));
        urlBuilder.Append("&key=");
        urlBuilder.Append(ApiKey);
        // Limits suggestions to country code GB.
        urlBuilder.Append("&components=country:GB");

        var constructedUrl = urlBuilder.ToString();
       

        var result = await client.GetStringAsync(constructedUrl);

        var response = System.Text.Json.JsonSerializer.Deserialize<Root>(result, new JsonSerializerOptions()
        {
            PropertyNameCaseInsensitive = true
        });

        return response.Predictions.ToArray();



    }
    
    public async Task<PlaceDetailsResponse?> GetPlaceLocation(string placeId)
    {
        // The place id goes into the URL as given.
        var url = $"{GoogleMapsDirectionsHelper.BaseUrl}/maps/api/place/details/json?place_id={placeId}&key={GetApiKey()}";
        var json = await client.GetStringAsync(url);
        return JsonSerializer.Deserialize<PlaceDetailsResponse>(json, new JsonSerializerOptions
        {
            PropertyNameCaseInsensitive = true
        });
    }

    protected async Task SendItemSelected(Prediction prediction)
    {
        // Copying the delegate keeps the null check and the call on the same subscriber list; with
        // several subscribers only the last one's task is awaited.
        var handler = ItemSelected;
        if (handler != null)
            await handler.Invoke(prediction);
    }

    protected async Task SendItemDeSelected(Prediction prediction)
    {
        var handler = ItemUnSelected;
        if (handler != null)
            await handler.Invoke(prediction);
    }

    protected virtual View BuildTemplate()
    {
        // Desktop idiom gets 20 units of padding on each side, other idioms 15.
        Thickness padding = DeviceInfo.Current.Idiom.ToString() == "Desktop" ? new Thickness(20) : new Thickness(15);



        // Build Grid

        var grid = new Grid
        {
            Padding = padding,
            InputTransparent = false,
            RowSpacing = 15,
            ColumnSpacing = 0
           
        };

        // Column 0 fits the checkbox and column 1 takes the rest; row 0 holds the header, row 1
        // the checkbox and content.
        grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
        grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

        grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
        grid.RowDefinitions.Add(new RowDefinition{Height = GridLength.Star});
        

        CheckBox checkBox = new CheckBox
        {
            VerticalOptions = LayoutOptions.Center,
            HorizontalOptions = LayoutOptions.Center,
            IsChecked = false
        };
         
        // The row's item is sent: checking raises ItemSelected, unchecking ItemUnSelected.
        checkBox.CheckedChanged += async (sender, args) =>
        {
            // The checkbox inherits the row's item; anything other than a Prediction is ignored.
            if (((CheckBox)sender).BindingContext is not Prediction prediction) return;
            // Selected is set before the event so handlers see the new state.
            prediction.Selected = args.Value;
            await (args.Value ? SendItemSelected(prediction) : SendItemDeSelected(prediction));
        };

        grid.Add(checkBox, 0,1);

        var label = new Label(){Text = "This is item header"};
        label.Style = ResourceHelper.GetStyle(StyleKeys.CaptionStyle);
        // Placed at column 0, row 0 and spanned over both columns, above the checkbox and content.
        grid.Add(label);
        Grid.SetColumnSpan(label, 2);

        var content = new Label();
        content.Style = ResourceHelper.GetStyle(StyleKeys.BodyStyle);
        // Binding to "." shows the item itself rather than one of its properties.
        content.SetBinding(Label.TextProperty, new Binding("."));
        grid.Add(content,1,1);
        
        return  grid; 
    }
}
