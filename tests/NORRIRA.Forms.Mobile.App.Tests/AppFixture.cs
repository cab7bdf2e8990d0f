extern alias api;
using System.Net;
using System.Net.Http.Json;
using System.Text;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using MobileHost;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace NORRIRA.Forms.Mobile.App.Tests;

/// <summary>
/// The web API on a 127.0.0.1 port (test databases), and the mobile app started through its MauiProgram on the device host.
/// </summary>
public class AppFixture : WebApplicationFactory<api::Program>
{
    public const string TextField = """{"type":"FormFieldRequestDto","id":"name","label":"Your name","element":"input","fieldType":1,"visibility":0,"isRequired":true}""";

    public DeviceHost Device { get; }

    /// <summary>Forms made before the app starts, so the server list holds them from its first page on.</summary>
    public Guid BrowseFormId { get; }

    public AppFixture()
    {
        UseKestrel(0);
        StartServer();
        var address = Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>()!.Addresses.First();
        Environment.SetEnvironmentVariable("Api__BaseUrl", address.Replace("localhost", "127.0.0.1") + "/");
        BrowseFormId = CreateForm($"Browse {Guid.NewGuid():N}", TextField).GetAwaiter().GetResult();
        var folder = Directory.CreateTempSubdirectory("norrira-app-").FullName;
        Device = DeviceHost.Create(new DeviceSettings { AppDataDirectory = folder, PhotosDirectory = Path.Combine(folder, "photos") });
        Device.Dispatcher.Run(() => { Device.Start(); return Task.CompletedTask; });
    }

    protected override void ConfigureWebHost(IWebHostBuilder builder)
    {
        builder.ConfigureAppConfiguration((_, config) => config.AddInMemoryCollection(new Dictionary<string, string?>
        {
            ["ConnectionStrings:SqlConnection"] = "Host=127.0.0.1;Port=5432;Database=norrira_forms_app_test;Username=norrira;Password=norrira",
            ["Mongo:Database"] = "NorriraFormsAppTest",
            ["NorriraForm:ImageDirectoryPath"] = Path.Combine(Path.GetTempPath(), "norrira-app-tests", "images"),
            ["EnableFormsAuthorization"] = "false",
        }));
    }

    /// <summary>Creates a form on the server with the given view items (JSON) on one page.</summary>
    public async Task<Guid> CreateForm(string name, string viewItems)
    {
        var body = new StringContent($$"""
            {"name":"{{name}}","description":"Made by the app tests","pages":[{"title":"Page 1","description":"First","order":1,"visibility":0,"viewItems":[{{viewItems}}]}]}
            """, Encoding.UTF8, "application/json");
        var response = await CreateClient().PostAsync("api/v1/forms", body);
        Assert.Equal(HttpStatusCode.Created, response.StatusCode);
        return await response.Content.ReadFromJsonAsync<Guid>();
    }

    public void Wait(Func<bool> condition) => Assert.True(Device.Dispatcher.PumpUntil(condition, TimeSpan.FromSeconds(20)), "timed out");
}
