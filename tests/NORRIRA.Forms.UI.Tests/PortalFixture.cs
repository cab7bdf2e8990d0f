extern alias portal;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

namespace NORRIRA.Forms.UI.Tests;

/// <summary>
/// The API as its Program starts it on a 127.0.0.1 port (own test databases in PostgreSQL and the Mongo stand-in, both
/// started by scripts/test.sh), and the portal as stubs/PortalHost's Program starts it, its PortalApi:BaseUrl set to that API.
/// </summary>
public class PortalFixture : WebApplicationFactory<Program>
{
    private readonly WebApplicationFactory<portal::Program> portal;

    public HttpClient Api { get; }
    public HttpClient Portal { get; }

    public PortalFixture()
    {
        UseKestrel(0);
        StartServer();
        var address = Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>()!.Addresses.First();
        Api = CreateClient();
        portal = new WebApplicationFactory<portal::Program>().WithWebHostBuilder(b => b.ConfigureAppConfiguration((_, config) =>
            config.AddInMemoryCollection(new Dictionary<string, string?> { ["PortalApi:BaseUrl"] = address.Replace("localhost", "127.0.0.1") + "/" })));
        Portal = portal.CreateClient();
    }

    protected override void ConfigureWebHost(IWebHostBuilder builder)
    {
        builder.ConfigureAppConfiguration((_, config) => config.AddInMemoryCollection(new Dictionary<string, string?>
        {
            ["ConnectionStrings:SqlConnection"] = "Host=127.0.0.1;Port=5432;Database=norrira_forms_ui_test;Username=norrira;Password=norrira",
            ["Mongo:Database"] = "NorriraFormsUiTest",
            ["NorriraForm:ImageDirectoryPath"] = Path.Combine(Path.GetTempPath(), "norrira-ui-tests", "images"),
        }));
    }

    /// <summary>A client of a second portal, started with EnableFormsAuthorization on.</summary>
    public HttpClient GatedPortal() => portal.WithWebHostBuilder(b => b.ConfigureAppConfiguration((_, config) =>
        config.AddInMemoryCollection(new Dictionary<string, string?> { ["EnableFormsAuthorization"] = "true" }))).CreateClient();

    public override async ValueTask DisposeAsync()
    {
        await portal.DisposeAsync();
        await base.DisposeAsync();
    }
}
