// Stands in for the maker's MAUI bootstrap (LANBERO.Mobile.Infrastructure UseLANBEROMaui): registers the HTTP client
// service with one named HttpClient per client key of the context, the home tab page type, and sets
// AppInit.ServiceProvider once the app's services are built.
using LANBERO.Http;
using LANBERO.Mobile.Infrastructure.Common.Interfaces;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Hosting;

namespace LANBERO.Mobile.Infrastructure
{
    public static class MauiAppBuilderExtensions
    {
        public static MauiAppBuilder UseLANBEROMaui(this MauiAppBuilder builder, IHttpClientContext httpClientContext, Type? homePageTabType = null)
        {
            foreach (var clientKey in httpClientContext.ClientKeys)
            {
                builder.Services.AddHttpClient(clientKey, client => client.BaseAddress = httpClientContext.BaseAddress)
                    .ConfigurePrimaryHttpMessageHandler(() => httpClientContext.CreateHandler() ?? new HttpClientHandler());
            }
            builder.Services.AddSingleton<IHttpClientService, HttpClientService>();
            builder.Services.AddSingleton(httpClientContext);
            if (homePageTabType != null)
            {
                builder.Services.AddSingleton(homePageTabType);
            }
            builder.Services.AddSingleton<IMauiInitializeService, AppInitService>();
            return builder;
        }

        private sealed class AppInitService : IMauiInitializeService
        {
            public void Initialize(IServiceProvider services) => AppInit.ServiceProvider = services;
        }
    }
}
