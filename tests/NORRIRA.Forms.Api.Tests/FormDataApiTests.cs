/*
 * Runs the form-data side of the API end to end against the in-process host from ApiFactory. Each
 * test creates its own form through CreateForm, posts answers as multipart form data through
 * Submit or SubmitOk, and reads them back from the form-data, view, image or OData routes. All
 * tests share one ApiFactory, so they hit the same databases and image folder. Fresh GUIDs in form
 * names, request ids and file names keep their rows and files apart, and nothing is cleaned up.
 */
using System.Net;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Text;
using System.Text.Json;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using NORRIRA.Forms.Shared.Enums;

namespace NORRIRA.Forms.Api.Tests;

/// <summary>
/// Sharing the "api" collection with the other API test classes makes xUnit run them one after
/// another rather than in parallel against the same stores.
/// </summary>
[Collection("api")]
/// <summary>Issue 5 jobs: submitted form data, images, view data and the OData feed through the API as Program starts it.</summary>
public class FormDataApiTests(ApiFactory factory) : IClassFixture<ApiFactory>
{
    /// <summary>
    /// xUnit builds a new class instance per test, so each test gets its own client, but every
    /// client talks to the one server the class fixture created.
    /// </summary>
    private readonly HttpClient client = factory.CreateClient();

    // A field, an image, a section (field + image) and a repeated section (field + image).
    private const string Layout = """
        [{"type":"FormFieldRequestDto","id":"name","label":"Name","element":"input","fieldType":1,"visibility":0},
         {"type":"FormImageFieldRequestDto","id":"photo","label":"Photo","element":"image","fieldType":11,"imageType":0,"imageKey":"photo","visibility":0},
         {"type":"FormSectionRequestDto","id":"site","label":"Site","element":"section","hasMultiple":false,"fieldType":19,"visibility":0,"fields":[
           {"type":"FormFieldRequestDto","id":"code","label":"Code","element":"input","fieldType":1,"visibility":0},
           {"type":"FormImageFieldRequestDto","id":"sphoto","label":"Site photo","element":"image","fieldType":11,"imageType":0,"imageKey":"sphoto","visibility":0}]},
         {"type":"FormSectionRequestDto","id":"sec","label":"Checks","element":"section","hasMultiple":true,"fieldType":19,"visibility":0,"fields":[
           {"type":"FormFieldRequestDto","id":"note","label":"Note","element":"input","fieldType":1,"visibility":0},
           {"type":"FormImageFieldRequestDto","id":"shot","label":"Shot","element":"image","fieldType":11,"imageType":0,"imageKey":"shot","visibility":0}]}]
        """;

    /// <summary>
    /// The same image name fills photo, sphoto and the first repeated entry's shot, and the second
    /// entry has no shot. The choices and tags keys are not in the layout, so tests can check that
    /// extra answers are stored as sent. The triple-dollar raw string keeps single and double
    /// braces as literal JSON.
    /// </summary>
    private static string Answers(string name, string image) => $$$"""
        {"name":"{{{name}}}","choices":["a","b"],"photo":{"imageUrl":"{{{image}}}","fileName":"{{{image}}}"},
         "site":{"code":"S1","tags":["x","y"],"sphoto":{"imageUrl":"{{{image}}}","fileName":"{{{image}}}"}},
         "sec":[{"note":"one","shot":{"imageUrl":"{{{image}}}","fileName":"{{{image}}}"}},{"note":"two"}]}
        """;

    /// <summary>
    /// Posts a one-page form whose viewItems is the given layout and reads the new Guid from the
    /// response body. It then fetches the form for its uniqueId, which Submit sends with every
    /// submission.
    /// </summary>
    private async Task<(Guid Id, string UniqueId)> CreateForm(string layout = Layout)
    {
        var body = $$"""{"name":"Data {{Guid.NewGuid():N}}","description":"d","pages":[{"title":"Page 1","order":1,"visibility":0,"viewItems":{{layout}}}]}""";
        var response = await client.PostAsync("api/v1/forms", new StringContent(body, Encoding.UTF8, "application/json"));
        var id = await response.Content.ReadFromJsonAsync<Guid>();
        return (id, (await GetJson($"api/v1/forms/{id}")).GetProperty("uniqueId").GetString()!);
    }

    /// <summary>
    /// Wraps the answers in the JSON envelope the form-data route reads from a multipart part named
    /// FormData. FormVersionId is 1 because a form from CreateForm is still at its first version.
    /// </summary>
    private async Task<HttpResponseMessage> Submit((Guid Id, string UniqueId) form, string? requestId, string answers, string? file = null)
    {
        // A null request id leaves the RequestId property out of the envelope altogether, which is
        // how the failed-store test reaches its 400.
        var request = requestId == null ? "" : $",\"RequestId\":\"{requestId}\"";
        var content = new MultipartFormDataContent
        {
            { new StringContent($$"""{"FormData":{{answers}},"FormId":"{{form.Id}}","FormVersionId":1,"FormUniqueId":"{{form.UniqueId}}"{{request}}}"""), "FormData" }
        };
        // The uploaded bytes are the text "image " plus the file name, so the image tests can
        // compare what is served with what was sent.
        if (file != null) content.Add(new ByteArrayContent(Encoding.UTF8.GetBytes("image " + file)), "Files", file);
        return await client.PostAsync("api/v1/form-data", content);
    }

    private async Task<string> SubmitOk((Guid Id, string UniqueId) form, string requestId, string name, string image = "none.png", string? answers = null)
    {
        var response = await Submit(form, requestId, answers ?? Answers(name, image));
        Assert.Equal(HttpStatusCode.Created, response.StatusCode);
        return (await response.Content.ReadFromJsonAsync<JsonElement>()).GetProperty("id").GetString()!;
    }

    private async Task<JsonElement> GetJson(string url, bool basic = false)
    {
        var request = new HttpRequestMessage(HttpMethod.Get, url);
        // These Basic credentials match the account in the default settings; the OData auth test
        // shows that a changed password refuses them.
        if (basic) request.Headers.Authorization = new AuthenticationHeaderValue("Basic", Convert.ToBase64String("admin:password"u8.ToArray()));
        var response = await client.SendAsync(request);
        Assert.Equal(HttpStatusCode.OK, response.StatusCode);
        return JsonDocument.Parse(await response.Content.ReadAsStringAsync()).RootElement;
    }

    private static string[] Values(JsonElement array) => array.EnumerateArray().Select(x => x.GetString()!).ToArray();

    [Fact]
    public async Task Submit_saves_the_image_and_stores_the_answers_as_sent()
    {
        var form = await CreateForm();
        var file = $"{Guid.NewGuid():N}.png";

        // Slicing off the last character drops the closing brace of the Answers JSON, so a
        // timestamp with milliseconds can be appended before the object is closed again.
        var response = await Submit(form, $"r-{Guid.NewGuid()}", Answers("Alice", file)[..^1] + ",\"when\":\"2024-05-01T10:30:00.123Z\"}", file);

        Assert.Equal(HttpStatusCode.Created, response.StatusCode);
        var result = await response.Content.ReadFromJsonAsync<JsonElement>();
        Assert.Equal((int)SubmissionResultType.Created, result.GetProperty("submissionResult").GetInt32());
        Assert.True(File.Exists(Path.Combine(ApiFactory.ImageDirectory, file)));
        var data = (await GetJson($"api/v1/form-data?Id={result.GetProperty("id").GetString()}")).GetProperty("formData");
        Assert.Equal("Alice", data.GetProperty("name").GetString());
        Assert.Equal(new DateTimeOffset(2024, 5, 1, 10, 30, 0, 123, TimeSpan.Zero), data.GetProperty("when").GetDateTimeOffset());
        Assert.Equal(["a", "b"], Values(data.GetProperty("choices")));
        Assert.Equal(["x", "y"], Values(data.GetProperty("site").GetProperty("tags")));
        Assert.Equal(file, data.GetProperty("sec")[0].GetProperty("shot").GetProperty("imageUrl").GetString());
    }

    [Fact]
    public async Task Fetch_by_request_id_returns_that_submission_and_not_another()
    {
        var form = await CreateForm();
        await SubmitOk(form, $"r-{Guid.NewGuid()}", "First");
        var requestId = $"r-{Guid.NewGuid()}";
        var id = await SubmitOk(form, requestId, "Second");

        var found = await GetJson($"api/v1/form-data?RequestId={requestId}");

        Assert.Equal(id, found.GetProperty("id").GetString());
        Assert.Equal("Second", found.GetProperty("formData").GetProperty("name").GetString());
        // A request id that was never used answers 204 No Content, not 404.
        Assert.Equal(HttpStatusCode.NoContent, (await client.GetAsync($"api/v1/form-data?RequestId=r-{Guid.NewGuid()}")).StatusCode);
    }

    [Fact]
    public async Task View_data_gives_fields_images_and_sections_with_their_types()
    {
        var form = await CreateForm();
        var id = await SubmitOk(form, $"r-{Guid.NewGuid()}", "Alice", "v.png");

        var items = (await GetJson($"api/v1/form-data/view?Id={id}")).GetProperty("pages")[0].GetProperty("items");

        // Item types follow the layout order: name is 1, photo 3 and site 2. The repeated section
        // sec gives one type-2 item per entry, so its two entries make the last two items.
        Assert.Equal([1, 3, 2, 2, 2], items.EnumerateArray().Select(x => x.GetProperty("type").GetInt32()));
        Assert.Equal("v.png", items[1].GetProperty("url").GetString());
        // Inside a section, an image item carries its field's label; Site photo is the second item
        // of site.
        Assert.Equal("Site photo", items[2].GetProperty("items")[1].GetProperty("label").GetString());
        Assert.Equal("v.png", items[3].GetProperty("items")[1].GetProperty("url").GetString());
        Assert.Equal("two", items[4].GetProperty("items")[0].GetProperty("value").GetString());
    }

    [Fact]
    public async Task A_multi_image_field_shows_each_picture_in_the_view_data_and_the_feed()
    {
        // The mobile app's list shape: each picture under "image", at the top level and in a repeated section.
        var form = await CreateForm("""
            [{"type":"FormImageFieldRequestDto","id":"pics","label":"Pics","element":"image","fieldType":11,"imageType":0,"imageKey":"pics","maximumImages":3,"visibility":0},
             {"type":"FormSectionRequestDto","id":"sec","label":"Checks","element":"section","hasMultiple":true,"fieldType":19,"visibility":0,"fields":[
               {"type":"FormImageFieldRequestDto","id":"shots","label":"Shots","element":"image","fieldType":11,"imageType":0,"imageKey":"shots","maximumImages":2,"visibility":0}]}]
            """);
        static string Pictures(params string[] files) => "[" + string.Join(",", files.Select(f => $$$"""{"image":{"fileName":"{{{f}}}","imageUrl":"{{{f}}}"}}""")) + "]";
        var id = await SubmitOk(form, $"r-{Guid.NewGuid()}", "", answers: $$"""{"pics":{{Pictures("a.png", "b.png")}},"sec":[{"shots":{{Pictures("c.png")}}}]}""");

        var items = (await GetJson($"api/v1/form-data/view?Id={id}")).GetProperty("pages")[0].GetProperty("items");
        var row = Assert.Single((await GetJson($"api/v1/odata/{form.Id}", basic: true)).GetProperty("value").EnumerateArray());

        // Each picture of a multi-image field becomes its own image item with a url, so pics gives
        // two items. The third item is the repeated-section entry, which has no url.
        Assert.Equal(["a.png", "b.png", null], items.EnumerateArray().Select(x => x.TryGetProperty("url", out var url) ? url.GetString() : null));
        Assert.Equal("c.png", items[2].GetProperty("items")[0].GetProperty("url").GetString());
        // A multi-image field's feed columns run from label_1 to label_N, where N is the field's
        // maximumImages. Each holds a link ending in the picture's fileName.
        Assert.EndsWith("fileName=a.png", row.GetProperty("Pics_1").GetString());
        Assert.EndsWith("fileName=b.png", row.GetProperty("Pics_2").GetString());
        // A slot beyond the pictures sent is an empty string, not a missing column.
        Assert.Equal("", row.GetProperty("Pics_3").GetString());
        // Inside a repeated section, the column name joins the section label, entry number, field
        // label and picture number.
        Assert.EndsWith("fileName=c.png", row.GetProperty("Checks_1_Shots_1").GetString());
    }

    [Fact]
    public async Task Image_route_and_middleware_serve_the_upload_and_the_placeholder_for_a_missing_one()
    {
        var file = $"{Guid.NewGuid():N}.jpg";
        Assert.Equal(HttpStatusCode.Created, (await Submit(await CreateForm(), $"r-{Guid.NewGuid()}", Answers("A", file), file)).StatusCode);

        // The API route returns the bytes Submit wrote, and the static /data-images path below
        // serves the same file from the image folder.
        Assert.Equal("image " + file, await client.GetStringAsync($"api/v1/form-data/image/{file}"));
        var served = await client.GetAsync($"/data-images/{file}");
        Assert.Equal("image " + file, await served.Content.ReadAsStringAsync());
        var placeholder = Path.Combine(factory.Services.GetRequiredService<IWebHostEnvironment>().ContentRootPath, "App_Data", "no-image.png");
        // A file name with no upload behind it is answered with the bytes of
        // App_Data/no-image.png, not with an error status.
        Assert.Equal(File.ReadAllBytes(placeholder), await client.GetByteArrayAsync($"api/v1/form-data/image/missing-{file}"));
    }

    [Fact]
    public async Task OData_metadata_and_feed_give_the_latest_submission_per_reference_with_basic_auth()
    {
        var form = await CreateForm();
        var requestId = $"r-{Guid.NewGuid()}";
        // Both submissions share one request id, and the checks below expect only the later one,
        // New, in the feed.
        await SubmitOk(form, requestId, "Old");
        var id = await SubmitOk(form, requestId, "New", "o.png");

        // GetStringAsync throws on a non-success status, so the metadata document is reachable
        // without credentials.
        var metadata = await client.GetStringAsync($"api/v1/odata/{form.Id}/$metadata");
        // A repeated section's column is named from the section label, entry number and field
        // label.
        Assert.Contains("<Property Name=\"Checks_1_Shot\" Type=\"Edm.String\"", metadata);
        Assert.Equal(HttpStatusCode.Unauthorized, (await client.GetAsync($"api/v1/odata/{form.Id}")).StatusCode);
        // The account is the one in the settings.
        var other = factory.WithWebHostBuilder(b => b.ConfigureAppConfiguration((_, c) => c.AddInMemoryCollection(new Dictionary<string, string?> { ["BasicAuthorization:Password"] = "changed" }))).CreateClient();
        HttpRequestMessage Feed(string account) => new(HttpMethod.Get, $"api/v1/odata/{form.Id}") { Headers = { Authorization = new("Basic", Convert.ToBase64String(Encoding.UTF8.GetBytes(account))) } };
        // With the password overridden in settings, the default pair is refused and the overridden
        // pair accepted.
        Assert.Equal(HttpStatusCode.Unauthorized, (await other.SendAsync(Feed("admin:password"))).StatusCode);
        Assert.Equal(HttpStatusCode.OK, (await other.SendAsync(Feed("admin:changed"))).StatusCode);
        // The single row carries the second submission's id, so a repeated request id replaces the
        // row rather than adding one.
        var row = Assert.Single((await GetJson($"api/v1/odata/{form.Id}", basic: true)).GetProperty("value").EnumerateArray());
        Assert.Equal(id, row.GetProperty("Id").GetString());
        Assert.Equal("New", row.GetProperty("Name").GetString());
        // A section without hasMultiple gets no entry number, only the section label and then the
        // field label.
        Assert.Equal("S1", row.GetProperty("Site_Code").GetString());
        Assert.EndsWith("fileName=o.png", row.GetProperty("Checks_1_Shot").GetString());
        Assert.Equal("two", row.GetProperty("Checks_2_Note").GetString());
    }

    [Fact]
    public async Task OData_feed_answers_top_and_filter_on_its_rows()
    {
        var form = await CreateForm();
        await SubmitOk(form, $"r-{Guid.NewGuid()}", "Ann");
        await SubmitOk(form, $"r-{Guid.NewGuid()}", "Bob");

        // $top and $filter apply to this form's rows, with Name usable as a filter column.
        var top = await GetJson($"api/v1/odata/{form.Id}?$top=1", basic: true);
        var filtered = await GetJson($"api/v1/odata/{form.Id}?$filter=Name eq 'Bob'", basic: true);

        Assert.Single(top.GetProperty("value").EnumerateArray());
        Assert.Equal("Bob", Assert.Single(filtered.GetProperty("value").EnumerateArray()).GetProperty("Name").GetString());
    }

    [Fact]
    public async Task OData_paths_without_a_form_reach_their_handlers()
    {
        var id = await SubmitOk(await CreateForm(), $"r-{Guid.NewGuid()}", "Asset");

        Assert.Contains("EntitySet Name=\"AssetData\"", await client.GetStringAsync("api/v1/odata/$metadata"));
        // This path answers without Basic credentials, and the test pins its JSON array to three
        // elements.
        Assert.Equal(3, (await GetJson("api/v1/odata/AssetData")).GetArrayLength());
        // get-item returns view data for the submission id, in the same pages-and-items shape as
        // form-data/view.
        var view = await GetJson($"api/v1/odata/AssetData/get-item?Id={id}");
        Assert.Equal("Asset", view.GetProperty("pages")[0].GetProperty("items")[0].GetProperty("value").GetString());
    }

    [Fact]
    public async Task A_failed_store_is_answered_400_and_its_files_are_removed()
    {
        var file = $"{Guid.NewGuid():N}.png";

        // No request id: the store cannot name the submission's reference.
        var response = await Submit(await CreateForm(), null, Answers("Lost", file), file);

        Assert.Equal(HttpStatusCode.BadRequest, response.StatusCode);
        var result = await response.Content.ReadFromJsonAsync<JsonElement>();
        Assert.Equal((int)SubmissionResultType.NotSuccessful, result.GetProperty("submissionResult").GetInt32());
        // The image written for the failed submission is removed again.
        Assert.False(File.Exists(Path.Combine(ApiFactory.ImageDirectory, file)));
    }
}
