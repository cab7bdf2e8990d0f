/*
 * Wires the UI part into a web host in two phases. RegisterUI runs on the builder and adds
 * controllers, JSON converters, static-file defaults, development-only Razor refresh and
 * minimal-API services. RegisterApp runs on the built app and maps the minimal-API routes, and
 * AddAuthorization puts the forms access gate into the pipeline.
 */
using System.Reflection;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Infrastructure;
using Microsoft.AspNetCore.Mvc.Razor.RuntimeCompilation;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.FileProviders;
using Microsoft.Extensions.Options;
using NORRIRA.Forms.Interface.Adapter.Converters;
using NORRIRA.Forms.UI.Common.MiddleWares;
using LANBERO.UI.Extensions;

namespace NORRIRA.Forms.UI
{
    /// <summary>
    /// Dependency injection class
    /// </summary>
    public static class DependencyInjection
    {
        /// <summary>
        /// register local dependencies
        /// </summary>
        /// <param name="builder"></param>
        public static void RegisterUI(this WebApplicationBuilder builder)
        {
            builder.Services.AddControllers()
                .AddJsonOptions(options =>
            {
                // The converters are added here and again to the HTTP JSON options, so controllers
                // and minimal-API routes share them.
                options.JsonSerializerOptions.Converters.Add(new FormValidationDtoConverter());
                options.JsonSerializerOptions.Converters.Add(new FormViewItemConverter());
            });
            // the minimal-API routes bind their bodies with the HTTP JSON options, not the MVC ones
            builder.Services.ConfigureHttpJsonOptions(options =>
            {
                options.SerializerOptions.Converters.Add(new FormValidationDtoConverter());
                options.SerializerOptions.Converters.Add(new FormViewItemConverter());
            });

            // Runs as a post-configure step, after every other StaticFileOptions setup.
            builder.Services.ConfigureOptions(typeof(UiServiceConfigureOptions));
            builder.Services.AddUIRuntimeCompilation(builder.Environment);
            // This call and the route mapping in RegisterApp both scan the executing assembly, so
            // both see the same services.
            builder.RegisterMinimalAPiServices(Assembly.GetExecutingAssembly());
        }

        /// <summary>
        /// register app dependencies
        /// </summary>
        /// <param name="app"></param>
        public static void RegisterApp(this WebApplication app)
        {           
            app.InvokeMinimalApiRegistrations(Assembly.GetExecutingAssembly());
        }

        private static void AddUIRuntimeCompilation(this IServiceCollection services, IWebHostEnvironment environment)
        {
            // Needed to autorefresh the page during development
            // should not be published on deployment
            if (environment.EnvironmentName.Equals("Development"))
            {
                services.Configure<MvcRazorRuntimeCompilationOptions>(options =>
                {
                    // Goes one folder up from the content root into the UI project, e.g.
                    // /repo/src/Host gives /repo/src/NORRIRA.Forms.UI.
                    var uiProjPath = Path.GetFullPath(Path.Combine(environment.ContentRootPath, "../NORRIRA.Forms.UI"));

                    try
                    {
                        // PhysicalFileProvider throws when the folder is absent, and the empty
                        // catch then leaves runtime view refresh without these files.
                        options.FileProviders.Add(new PhysicalFileProvider(uiProjPath));
                    }
                    catch { }
                });
            }
        }

        /// <summary>
        /// The middleware acts only on requests whose endpoint is already chosen, so this call
        /// belongs after routing.
        /// </summary>
        public static void AddAuthorization(WebApplication app)
        {
            app.UseMiddleware<DynamicAuthorizationMiddleware>();
        }
    }
}
