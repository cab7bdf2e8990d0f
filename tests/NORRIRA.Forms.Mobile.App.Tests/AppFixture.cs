/*
 * Starts the web API on a real Kestrel port and points the app's API base URL at it through an
 * environment variable. It then seeds several forms over HTTP and boots the mobile app on a device
 * host, so the app can reach those forms from its first server request. ConfigureWebHost replaces
 * the database and image settings with test values and turns off form authorization before the
 * server starts. CreateForm wraps each string of view items in a numbered page and posts the form;
 * Wait pumps the device dispatcher until a condition holds or 20 seconds pass. The assembly
 * attribute runs tests one at a time.
 */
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
    /// <summary>
    /// Nine view items for the Fill form's first page, one string per item. The last one, "why",
    /// depends on the "colour" field, and the fill test expects it to stay hidden until colour is
    /// set to blue.
    /// </summary>
    private const string Page1 = """
        {"type":"FormFieldRequestDto","id":"name","label":"Name","element":"input","fieldType":1,"visibility":3},
        {"type":"FormFieldRequestDto","id":"age","label":"Age","element":"input","fieldType":4,"visibility":0},
        {"type":"FormFieldRequestDto","id":"when","label":"Visit date","element":"date","fieldType":6,"visibility":0},
        {"type":"FormOptionsFieldRequestDto","id":"colour","label":"Colour","element":"select","fieldType":18,"listType":1,"options":["red","blue"],"visibility":0},
        {"type":"FormOptionsFieldRequestDto","id":"size","label":"Size","element":"radio","fieldType":16,"listType":3,"options":["S","L"],"visibility":0},
        {"type":"FormToggleFieldRequestDto","id":"agree","label":"Agree","element":"toggle","fieldType":17,"onBadge":{"name":"Yes"},"offBadge":{"name":"No"},"visibility":0},
        {"type":"FormSegmentFieldRequestDto","id":"level","label":"Level","element":"segment","fieldType":13,"options":["Low","High"],"visibility":0},
        {"type":"FormOptionsFieldRequestDto","id":"ticks","label":"Ticks","element":"checkbox","fieldType":15,"listType":2,"options":["a","b"],"visibility":0},
        {"type":"FormFieldRequestDto","id":"why","label":"Why blue","element":"input","fieldType":1,"visibility":2,"dependency":{"action":4,"condition":"colour~eq~blue"}}
        """;

    /// <summary>
    /// Image field keyed "photo" that allows up to three images; it is used by both the Photos form
    /// and the Submit form.
    /// </summary>
    private const string Photo = """{"type":"FormImageFieldRequestDto","id":"photo","label":"Photo","element":"image","fieldType":11,"imageType":0,"imageKey":"photo","maximumImages":3,"visibility":0}""";

    /// <summary>
    /// Required text field with id "name". It is public because the retry test builds its own form
    /// from it.
    /// </summary>
    public const string TextField = """{"type":"FormFieldRequestDto","id":"name","label":"Your name","element":"input","fieldType":1,"visibility":0,"isRequired":true}""";

    /// <summary>
    /// Given to the server as its image directory; the submit test looks here for the uploaded
    /// photo.
    /// </summary>
    public static readonly string ImageDirectory = Path.Combine(Path.GetTempPath(), "norrira-app-tests", "images");

    /// <summary>
    /// Created last in the constructor, after every seeded form exists on the server.
    /// </summary>
    public DeviceHost Device { get; }

    /// <summary>Forms made before the app starts, so the server list holds them from its first page on.</summary>
    public Guid BrowseFormId { get; }

    /// <summary>More forms made before the app starts, by job: Fill (every field kind, two pages), Photos, Repeats, Submit.</summary>
    public Dictionary<string, Guid> Forms { get; } = new();

    /// <summary>
    /// The order matters: server first, then the base URL, then the forms, then the device. If the
    /// app started earlier, it would not have the address or the forms.
    /// </summary>
    public AppFixture()
    {
        // Port 0 lets the OS choose a free port, and Kestrel serves on a real socket, so the app's
        // own HttpClient can reach the API over the network.
        UseKestrel(0);
        // The server must be started before its addresses can be read below.
        StartServer();
        var address = Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>()!.Addresses.First();
        Environment.SetEnvironmentVariable("Api__BaseUrl", address.Replace("localhost", "127.0.0.1") + "/");
        // Constructors cannot await, so each call blocks. A fresh GUID suffix makes every title
        // unique, which lets tests find their form by title.
        BrowseFormId = CreateForm($"Browse {Guid.NewGuid():N}", TextField).GetAwaiter().GetResult();
        // Two pages: Page1, then a page holding one non-repeating section with a single "note"
        // child.
        Forms["Fill"] = CreateForm($"Fill {Guid.NewGuid():N}", Page1,
            """{"type":"FormSectionRequestDto","id":"sec","label":"Details","element":"section","hasMultiple":false,"fieldType":19,"visibility":0,"fields":[{"type":"FormFieldRequestDto","id":"note","label":"Note","element":"input","fieldType":1,"visibility":0}]}""").Result;
        Forms["Photos"] = CreateForm($"Photos {Guid.NewGuid():N}", Photo).Result;
        // hasMultiple is true here, so the section can hold several entries, each with a "room"
        // field.
        Forms["Repeats"] = CreateForm($"Repeats {Guid.NewGuid():N}",
            """{"type":"FormSectionRequestDto","id":"visits","label":"Visits","element":"section","hasMultiple":true,"fieldType":19,"visibility":0,"fields":[{"type":"FormFieldRequestDto","id":"room","label":"Room","element":"input","fieldType":1,"visibility":0}]}""").Result;
        // The two items are joined by a comma so both land in one viewItems array, giving a single
        // page.
        Forms["Submit"] = CreateForm($"Submit {Guid.NewGuid():N}", TextField + "," + Photo).Result;
        // A fresh temporary folder, so no app data from other runs is present.
        var folder = Directory.CreateTempSubdirectory("norrira-app-").FullName;
        Device = DeviceHost.Create(new DeviceSettings { AppDataDirectory = folder, PhotosDirectory = Path.Combine(folder, "photos") });
        Device.Dispatcher.Run(() => { Device.Start(); return Task.CompletedTask; });
    }

    protected override void ConfigureWebHost(IWebHostBuilder builder)
    {
        // Added as a later configuration source, so these values win over the same keys from the
        // app's own settings.
        builder.ConfigureAppConfiguration((_, config) => config.AddInMemoryCollection(new Dictionary<string, string?>
        {
            ["ConnectionStrings:SqlConnection"] = "Host=127.0.0.1;Port=5432;Database=norrira_forms_app_test;Username=norrira;Password=norrira",
            ["Mongo:Database"] = "NorriraFormsAppTest",
            ["NorriraForm:ImageDirectoryPath"] = ImageDirectory,
            ["EnableFormsAuthorization"] = "false",
        }));
    }

    /// <summary>Creates a form on the server, one page per string of view items (JSON).</summary>
    public async Task<Guid> CreateForm(string name, params string[] pages)
    {
        // The $$ raw string treats single braces as literal JSON and {{...}} as interpolation. For
        // example, pages ["A","B"] become two objects titled "Page 1" and "Page 2", with order 1
        // and 2, and A and B inserted verbatim into their viewItems.
        var pagesJson = string.Join(",", pages.Select((items, i) => $$"""{"title":"Page {{i + 1}}","description":"Step {{i + 1}}","order":{{i + 1}},"visibility":0,"viewItems":[{{items}}]}"""));
        var body = new StringContent($$"""
            {"name":"{{name}}","description":"Made by the app tests","pages":[{{pagesJson}}]}
            """, Encoding.UTF8, "application/json");
        // Expects 201 Created, with the new form's Guid as the JSON body.
        var response = await CreateClient().PostAsync("api/v1/forms", body);
        Assert.Equal(HttpStatusCode.Created, response.StatusCode);
        return await response.Content.ReadFromJsonAsync<Guid>();
    }

    /// <summary>
    /// Fails with "timed out" if the condition is still false after 20 seconds of pumping.
    /// </summary>
    public void Wait(Func<bool> condition) => Assert.True(Device.Dispatcher.PumpUntil(condition, TimeSpan.FromSeconds(20)), "timed out");
}
