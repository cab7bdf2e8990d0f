using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.AspNetCore.TestHost;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using NORRIRA.Forms.UI;

namespace NORRIRA.Forms.UI.Tests;

/// <summary>
/// The API as its Program starts it (own test databases in PostgreSQL and the Mongo stand-in, both started by
/// scripts/test.sh), and a portal host doing what stubs/PortalHost does, its "PortalApi" client sent to that API.
/// </summary>
public class PortalFixture : IAsyncLifetime
{
    private readonly WebApplicationFactory<Program> api = new WebApplicationFactory<Program>().WithWebHostBuilder(b =>
        b.ConfigureAppConfiguration((_, config) => config.AddInMemoryCollection(new Dictionary<string, string?>
        {
            ["ConnectionStrings:SqlConnection"] = "Host=127.0.0.1;Port=5432;Database=norrira_forms_ui_test;Username=norrira;Password=norrira",
            ["Mongo:Database"] = "NorriraFormsUiTest",
            ["NorriraForm:ImageDirectoryPath"] = Path.Combine(Path.GetTempPath(), "norrira-ui-tests", "images"),
        })));
    private WebApplication portal;

    public HttpClient Api { get; private set; }
    public HttpClient Portal { get; private set; }

    public async Task InitializeAsync()
    {
        Api = api.CreateClient();
        var builder = WebApplication.CreateBuilder(new WebApplicationOptions { ApplicationName = typeof(PortalFixture).Assembly.GetName().Name });
        builder.WebHost.UseTestServer();
        builder.RegisterUI();
        builder.Services.AddHttpClient("PortalApi", client => client.BaseAddress = api.Server.BaseAddress)
            .ConfigurePrimaryHttpMessageHandler(() => api.Server.CreateHandler());
        portal = builder.Build();
        portal.RegisterApp();
        await portal.StartAsync();
        Portal = portal.GetTestClient();
    }

    public async Task DisposeAsync()
    {
        await portal.DisposeAsync();
        await api.DisposeAsync();
    }
}
