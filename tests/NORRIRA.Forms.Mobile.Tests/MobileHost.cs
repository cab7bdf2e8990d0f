using LANBERO.Http;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using NORRIRA.Forms.Mobile.Application;
using NORRIRA.Forms.Mobile.Application.Common;
using NORRIRA.Forms.Mobile.LiteDB.Persistence;

namespace NORRIRA.Forms.Mobile.Tests;

/// <summary>
/// The web API as Program starts it, on a test database in PostgreSQL and in the Mongo stand-in
/// (both started by scripts/test.sh).
/// </summary>
public class MobileApiFactory : WebApplicationFactory<Program>
{
    public static readonly string ImageDirectory = Path.Combine(Path.GetTempPath(), "norrira-mobile-tests", "images");

    protected override void ConfigureWebHost(IWebHostBuilder builder)
    {
        builder.ConfigureAppConfiguration((_, config) => config.AddInMemoryCollection(new Dictionary<string, string?>
        {
            ["ConnectionStrings:SqlConnection"] = "Host=127.0.0.1;Port=5432;Database=norrira_forms_mobile_test;Username=norrira;Password=norrira",
            ["Mongo:Database"] = "NorriraFormsMobileTest",
            ["NorriraForm:ImageDirectoryPath"] = ImageDirectory,
            ["EnableFormsAuthorization"] = "false",
        }));
    }
}

/// <summary>
/// The device side: the mobile use cases and LiteDB storage on a temporary database file, with
/// client "maui-client" pointed at the API (or at an address where nothing answers).
/// </summary>
public sealed class MobileHost : IDisposable
{
    public string Folder { get; }
    public ServiceProvider Services { get; }

    public MobileHost(MobileApiFactory? api, string? folder = null)
    {
        Folder = folder ?? Directory.CreateTempSubdirectory("norrira-mobile-").FullName;
        var services = new ServiceCollection();
        services.AddMobileApplicationServices();
        services.AddMobileLiteDbPersistence(Path.Combine(Folder, "local.db"));
        services.AddSingleton<IFileSystemProvider>(new AppFolder(Folder));
        services.AddSingleton<IHttpClientService, HttpClientService>();
        var client = services.AddHttpClient("maui-client", c => c.BaseAddress = api?.Server.BaseAddress ?? new Uri("http://127.0.0.1:9/"));
        if (api != null) client.ConfigurePrimaryHttpMessageHandler(() => api.Server.CreateHandler());
        Services = services.BuildServiceProvider();
    }

    public T Get<T>() where T : notnull => Services.GetRequiredService<T>();

    public void Dispose() => Services.Dispose();

    private sealed class AppFolder(string path) : IFileSystemProvider
    {
        public string FileSystemPath => path;
    }
}
