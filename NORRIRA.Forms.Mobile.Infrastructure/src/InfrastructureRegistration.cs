using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using NORRIRA.Forms.Mobile.Application;
using NORRIRA.Forms.Mobile.Application.Common;
using NORRIRA.Forms.Mobile.Infrastructure.Common;
using NORRIRA.Forms.Mobile.Infrastructure.ViewModels;
using NORRIRA.Forms.Mobile.Infrastructure.Views;
using LANBERO.Mobile.Infrastructure;
using LANBERO.Mobile.Infrastructure.Common.Interfaces;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Handlers;
using Microsoft.Maui.Hosting;
using Microsoft.Maui.LifecycleEvents;
using Microsoft.Maui.Media;
#if IOS
using UIKit;
#endif

namespace NORRIRA.Forms.Mobile.Infrastructure;

/// <summary>
/// Class to register application services
/// </summary>
public static class InfrastructureRegistration
{
    /// <summary>
    /// Method to register application services
    /// </summary>
    public static void Register(MauiAppBuilder builder, IHttpClientContext httpClientContext, Type? homePageTabService = null)
    {
        builder.ConfigureLifecycleEvents(events =>
        {
        });

        builder.UseLANBEROMaui(httpClientContext, homePageTabService);
        builder.Services.AddMediatR(cfg => cfg.RegisterServicesFromAssembly(Assembly.GetExecutingAssembly()));
        builder.Services.AddMobileApplicationServices();
        builder.Services.AddSingleton<NavigatorViewModel>();
        builder.Services.AddSingleton<FormView>();
        builder.Services.AddSingleton<IFileSystemProvider, FileService>();
        RegisterViewModels(builder);
        RegisterViews(builder);

        builder.Services.AddTransient<FormsListView>();
        builder.Services.AddTransient<FormsListViewModel>();

        builder.Services.AddSingleton<FormNavigationView>();
        builder.Services.AddSingleton<FormsViewModel>();

        builder.Services.AddSingleton<IMediaPicker>(MediaPicker.Default);

        builder.Services.AddTransient<MapView>();

        ConfigureHandlers(builder);
    }

    private static List<Type> GetViewModelTypes(string nameSpacePrefix, string classNamePostfix)
    {
        return Assembly.GetExecutingAssembly().GetTypes()
            .Where(t => t is { IsClass: true, Namespace: not null } &&
                        t.Namespace.StartsWith(nameSpacePrefix))
            .Where(t => t.Name.EndsWith(classNamePostfix, StringComparison.OrdinalIgnoreCase))
            .ToList();
    }

    private static void RegisterViews(MauiAppBuilder builder)
    {
        List<Type> views = GetViewModelTypes(
            nameSpacePrefix: "NORRIRA.Forms.Mobile.Infrastructure.Views",
            classNamePostfix: "View");

        foreach (Type view in views)
        {
            builder.Services.AddSingleton(view);
        }

        builder.Services.AddTransient<FormPageView>();
    }

    private static void RegisterViewModels(MauiAppBuilder builder)
    {
        List<Type> viewModels = GetViewModelTypes(
            nameSpacePrefix: "NORRIRA.Forms.Mobile.Infrastructure.ViewModels",
            classNamePostfix: "ViewModel");

        foreach (Type viewModel in viewModels)
        {
            builder.Services.AddSingleton(viewModel);
        }

        builder.Services.AddTransient<PageViewModel>();
    }

    private static void ConfigureHandlers(MauiAppBuilder builder)
    {
#if IOS
        DatePickerHandler.Mapper.AppendToMapping("NoBorder", (handler, view) =>
        {
            handler.PlatformView.BorderStyle = UITextBorderStyle.None;
        });
#endif
    }
}
