using LANBERO.Mobile.Infrastructure.Common.Interfaces;
using Microsoft.Extensions.Configuration;
using NORRIRA.Forms.Mobile.Infrastructure;
using NORRIRA.Forms.Mobile.Infrastructure.Common;
using NORRIRA.Forms.Mobile.Infrastructure.Controls;
using NORRIRA.Forms.Mobile.Infrastructure.Views;
using NORRIRA.Forms.Mobile.LiteDB.Persistence;

namespace NORRIRA.Forms.Mobile.App;

/// <summary>
/// The app's start: the MAUI builder with the UI part, the device's store and the API client.
/// The API address is the setting "Api:BaseUrl" (environment variable Api__BaseUrl).
/// </summary>
public static class MauiProgram
{
    public static MauiApp CreateMauiApp()
    {
        var builder = MauiApp.CreateBuilder();
        builder.UseMauiApp<App>();
        builder.Configuration.AddEnvironmentVariables();
        builder.ConfigureFonts(fonts =>
        {
            fonts.AddFont("MediumFont.ttf", "MediumFont");
            fonts.AddFont("FontAwesomeRegular.otf", "FontAwesomeRegular");
        });

        var apiUrl = builder.Configuration["Api:BaseUrl"] ?? "http://127.0.0.1:5080/";
        InfrastructureRegistration.Register(builder, new ApiHttpClientContext(new Uri(apiUrl)), typeof(HomePage));
        builder.Services.AddMobileLiteDbPersistence(FileService.GetDatabasePath);
        // The map tab is handed its context (route planner, place search, directions key) where it is made.
        builder.Services.AddTransient(services =>
        {
            var mapView = ActivatorUtilities.CreateInstance<MapView>(services);
            mapView.ConfigureMapContext(new MapViewContext());
            return mapView;
        });

        return builder.Build();
    }
}

/// <summary>
/// The API client settings handed to the framework: the base address and the client key the use cases name.
/// </summary>
public class ApiHttpClientContext : IHttpClientContext
{
    public ApiHttpClientContext(Uri baseAddress)
    {
        BaseAddress = baseAddress;
    }

    public Uri BaseAddress { get; }

    public IEnumerable<string> ClientKeys => ["maui-client"];

    public HttpMessageHandler? CreateHandler() => null;
}
