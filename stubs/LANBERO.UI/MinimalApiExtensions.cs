// Stands in for the maker's minimal-API registration (LANBERO.UI.Extensions): finds the MinimalApiService classes of
// an assembly by reflection, puts them (and the services they take) in DI, and calls their RegisterApi(WebApplication).
using System.Reflection;
using LANBERO.Http;
using LANBERO.UI.Models;
using LANBERO.UI.Services;
using LANBERO.UI.Services.Helpers;
using LANBERO.UI.Services.Interfaces;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;

namespace LANBERO.UI.Extensions
{
    public static class MinimalApiExtensions
    {
        private static IEnumerable<Type> MinimalApiServiceTypes(Assembly assembly) =>
            assembly.GetTypes().Where(t => t.IsClass && !t.IsAbstract && typeof(MinimalApiService).IsAssignableFrom(t));

        public static void RegisterMinimalAPiServices(this WebApplicationBuilder builder, Assembly assembly)
        {
            builder.Services.AddRazorPages();
            builder.Services.AddHttpClient();
            builder.Services.TryAddScoped<IHttpClientService, HttpClientService>();
            builder.Services.TryAddScoped<IRazorPartialToStringRenderer, RazorPartialToStringRenderer>();
            builder.Services.TryAddScoped<GenericAutoComplete>();

            foreach (var type in MinimalApiServiceTypes(assembly))
            {
                builder.Services.TryAddScoped(type);
            }
        }

        public static void InvokeMinimalApiRegistrations(this WebApplication app, Assembly assembly)
        {
            foreach (var type in MinimalApiServiceTypes(assembly))
            {
                type.GetMethod("RegisterApi", BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Static)
                    ?.Invoke(null, new object[] { app });
            }
        }
    }
}
