/*
 * Checks the portal's HTTP routes end to end, using PortalFixture's API client and portal client.
 * Forms and submissions are either created directly on the API and read back through the portal,
 * or created through the portal and then checked on the API. FormBody builds one page holding one
 * view item of each of six kinds. Unique adds a GUID to each name, so tests that share the
 * fixture's databases can find their own records by filtering on it. Submit chains three steps: it
 * creates a form, reads back its id and uniqueId, and posts multipart form data with one image.
 */
using System.Net;
using System.Net.Http.Json;
using System.Text;
using System.Text.Json;

namespace NORRIRA.Forms.UI.Tests;

/// <summary>Issue 6 jobs: the portal's routes against the API.</summary>
public class PortalJobsTests(PortalFixture fixture) : IClassFixture<PortalFixture>
{
    /// <summary>
    /// Kept in the same order as the viewItems in FormBody, because the create test compares type
    /// names against it in sequence.
    /// </summary>
    private static readonly string[] Kinds = ["FormFieldRequestDto", "FormOptionsFieldRequestDto", "FormSegmentFieldRequestDto", "FormImageFieldRequestDto", "FormToggleFieldRequestDto", "FormSectionRequestDto"];

    /// <summary>
    /// With $$, only double braces interpolate, so the single JSON braces are literal. The field
    /// ids are the keys that Submit's FormData fills, including note nested inside section extra.
    /// </summary>
    private static StringContent FormBody(string name, string description) => new($$"""
        {"name":"{{name}}","description":"{{description}}","pages":[{"title":"Visit","description":"First","order":1,"visibility":0,"viewItems":[
          {"type":"FormFieldRequestDto","id":"name","label":"Name","fieldType":1,"visibility":0,"isRequired":true},
          {"type":"FormOptionsFieldRequestDto","id":"colour","label":"Colour","fieldType":14,"listType":1,"options":["Red","Blue"],"visibility":0},
          {"type":"FormSegmentFieldRequestDto","id":"size","label":"Size","fieldType":13,"options":["S","M"],"visibility":0},
          {"type":"FormImageFieldRequestDto","id":"photo","label":"Photo","fieldType":11,"imageType":0,"imageKey":"photo","visibility":0},
          {"type":"FormToggleFieldRequestDto","id":"ok","label":"All good","fieldType":17,"onBadge":{"name":"Yes","color":"green"},"offBadge":{"name":"No","color":"red"},"visibility":0},
          {"type":"FormSectionRequestDto","id":"extra","label":"Extra","hasMultiple":false,"fieldType":19,"visibility":0,
           "fields":[{"type":"FormFieldRequestDto","id":"note","label":"Note","fieldType":2,"visibility":0}]}]}]}
        """, Encoding.UTF8, "application/json");

    /// <summary>
    /// The "N" format gives 32 hex digits with no dashes, for example "Visit " followed by 32 hex
    /// characters.
    /// </summary>
    private static string Unique(string name) => $"{name} {Guid.NewGuid():N}";

    /// <summary>
    /// GetStringAsync throws on a non-success status, so a failing route surfaces as an exception
    /// before any JSON is parsed.
    /// </summary>
    private async Task<JsonElement> Json(HttpClient client, string url) => JsonDocument.Parse(await client.GetStringAsync(url)).RootElement;

    private async Task<JsonElement> ApiForm(Guid id) => await Json(fixture.Api, $"api/v1/forms/{id}");

    private async Task<Guid> CreateThroughApi(string name)
    {
        // The status is not asserted here; the body is read directly as a bare Guid, the new
        // form's id.
        var response = await fixture.Api.PostAsync("api/v1/forms", FormBody(name, "Daily check"));
        return await response.Content.ReadFromJsonAsync<Guid>();
    }

    /// <summary>A submission of a new form with one image; gives the submission id and the image's stored name.</summary>
    private async Task<(string Id, string FileName, byte[] Image)> Submit(string requestId = null)
    {
        // The form is read back from the API so that the submission can carry its stored id and
        // uniqueId.
        var form = await ApiForm(await CreateThroughApi(Unique("Visit")));
        var fileName = $"{Guid.NewGuid():N}.png";
        byte[] image = [0x89, 0x50, 0x4E, 0x47, 1, 2, 3];
        var data = JsonSerializer.Serialize(new
        {
            FormData = new { name = "Ann", colour = "Red", size = "M", ok = true, photo = new { imageUrl = fileName, fileName }, extra = new { note = "Looks fine" } },
            FormId = form.GetProperty("id").GetGuid(), FormVersionId = 1, FormUniqueId = form.GetProperty("uniqueId").GetString(), RequestId = requestId ?? Guid.NewGuid().ToString()
        });
        // The file part's name equals the photo field's fileName, which is how the image is tied
        // to that field and how the viewer and image route find it.
        var body = new MultipartFormDataContent { { new StringContent(data), "FormData" }, { new ByteArrayContent(image), "Files", fileName } };
        var response = await fixture.Api.PostAsync("api/v1/form-data", body);
        Assert.Equal(HttpStatusCode.Created, response.StatusCode);
        // Returns the new submission id, the image name and the sent bytes, so callers can compare
        // against what the portal serves.
        return ((await response.Content.ReadFromJsonAsync<JsonElement>()).GetProperty("id").GetString(), fileName, image);
    }

    [Fact]
    public async Task View_submission_renders_every_page_field_image_and_section()
    {
        var (id, fileName, _) = await Submit();

        // The portal answers with JSON that carries the rendered HTML as a string under
        // value.result.
        var answer = await Json(fixture.Portal, $"api/form-data-service?id={id}");

        var html = answer.GetProperty("value").GetProperty("result").GetString();
        Assert.Contains("<h5 class=\"title h5\">Visit</h5>", html);
        Assert.Contains("<span class=\"caption-text text-break\">Ann</span>", html);
        Assert.Contains("<span class=\"caption-text text-break\">M</span>", html);
        // The image source points at the portal's own image route, the same route the image test
        // fetches.
        Assert.Contains($"<img src=\"/api/form-data-service/image?fileName={fileName}\"/>", html);
        Assert.Contains("<h6 class=\"title h6\">Extra</h6>", html);
        Assert.Contains("<span class=\"caption-text text-break\">Looks fine</span>", html);
    }

    [Fact]
    public async Task View_by_request_id_finds_the_submission_of_that_request()
    {
        var requestId = Guid.NewGuid().ToString();
        var (_, fileName, _) = await Submit(requestId);

        // Looks the submission up by request id; because fileName is unique per submission,
        // finding it proves the right one was returned.
        var answer = await Json(fixture.Portal, $"api/form-data-service?requestId={requestId}");

        Assert.Contains($"fileName={fileName}", answer.GetProperty("value").GetProperty("result").GetString());
    }

    [Fact]
    public async Task Image_of_a_submission_comes_through_the_portal()
    {
        var (_, fileName, image) = await Submit();

        var response = await fixture.Portal.GetAsync($"api/form-data-service/image?fileName={fileName}");

        Assert.Equal(HttpStatusCode.OK, response.StatusCode);
        Assert.Equal("image/png", response.Content.Headers.ContentType?.MediaType);
        // The portal must pass the stored bytes through unchanged.
        Assert.Equal(image, await response.Content.ReadAsByteArrayAsync());
    }

    [Fact]
    public async Task Create_and_update_form_reach_the_api_with_concrete_view_items()
    {
        var name = Unique("Portal");

        var created = await fixture.Portal.PostAsync("api/form-service/post", FormBody(name, "First"));
        Assert.True((await created.Content.ReadFromJsonAsync<JsonElement>()).GetProperty("success").GetBoolean());
        // Filtering on the unique name leaves this form first in the results, so items[0] is safe
        // to take.
        var list = await Json(fixture.Api, $"api/v1/forms?Filter={Uri.EscapeDataString(name)}&Page=1&PageSize=5");
        var id = list.GetProperty("items")[0].GetProperty("id").GetGuid();
        // Each type arrives as a qualified name. Taking the text before the first comma, then its
        // last dotted segment, turns "A.B.FormFieldRequestDto, Asm" into "FormFieldRequestDto".
        var items = (await ApiForm(id)).GetProperty("pages")[0].GetProperty("viewItems").EnumerateArray()
            .Select(i => i.GetProperty("type").GetString()!.Split(',')[0].Split('.')[^1]);
        Assert.Equal(Kinds, items);

        var updated = await fixture.Portal.PostAsync($"api/form-service/update?id={id}", FormBody(name, "Second"));

        Assert.True((await updated.Content.ReadFromJsonAsync<JsonElement>()).GetProperty("success").GetBoolean());
        var form = await ApiForm(id);
        // The version is compared as a string: one update moves it from 1 to "2".
        Assert.Equal("2", form.GetProperty("version").GetString());
        Assert.Equal("Second", form.GetProperty("description").GetString());
    }

    [Fact]
    public async Task Form_loads_for_editing()
    {
        var name = Unique("Edit");
        var id = await CreateThroughApi(name);

        var answer = await Json(fixture.Portal, $"api/form-service/json?id={id}");

        Assert.True(answer.GetProperty("success").GetBoolean());
        var data = answer.GetProperty("data");
        Assert.Equal(id, data.GetProperty("id").GetGuid());
        Assert.Equal(name, data.GetProperty("name").GetString());
        // data.json is itself a JSON string, so it is parsed a second time; its first page must
        // keep all six view items from FormBody.
        var pages = JsonDocument.Parse(data.GetProperty("json").GetString()!).RootElement.GetProperty("pages");
        Assert.Equal(6, pages[0].GetProperty("viewItems").GetArrayLength());
    }

    [Fact]
    public async Task Autocomplete_finds_forms_and_form_resources()
    {
        var name = Unique("Auto");
        var formId = await CreateThroughApi(name);
        // The resource shares the form's unique name and is linked to it by formRecordId, so both
        // autocomplete routes can match the same term.
        var resource = await fixture.Api.PostAsJsonAsync("api/v1/form-resources", new { resourceName = name, formRecordId = formId });
        Assert.True(resource.IsSuccessStatusCode);

        var forms = (await Json(fixture.Portal, $"api/form-service/auto-complete?term={Uri.EscapeDataString(name)}&page=1")).GetProperty("value");
        var resources = (await Json(fixture.Portal, $"api/form-resource-service/auto-complete?term={Uri.EscapeDataString(name)}&page=1")).GetProperty("value");

        Assert.Equal(name, forms.GetProperty("items")[0].GetProperty("text").GetString());
        Assert.Equal(formId, forms.GetProperty("items")[0].GetProperty("id").GetGuid());
        // The unique term matches a single form, so there is no next page.
        Assert.False(forms.GetProperty("hasNextPage").GetBoolean());
        Assert.Equal(name, resources.GetProperty("items")[0].GetProperty("text").GetString());
    }

    /// <summary>Issue 13: the UI part's access gate as the example host joins it (EnableFormsAuthorization).</summary>
    [Fact]
    public async Task Gate_answers_401_to_anonymous_form_and_resource_calls_only_when_on_and_leaves_the_data_view_open()
    {
        var (id, _, _) = await Submit();
        // Each GatedPortal call creates a client on a separately configured host; fixture.Portal
        // keeps the gate off.
        var gated = fixture.GatedPortal();
        string[] gatedRoutes = ["api/form-service/auto-complete?term=x&page=1", "api/form-resource-service/auto-complete?term=x&page=1"];

        // For each route, the same anonymous call gets 401 with the gate on and 200 with it off.
        foreach (var route in gatedRoutes)
        {
            Assert.Equal(HttpStatusCode.Unauthorized, (await gated.GetAsync(route)).StatusCode);
            Assert.Equal(HttpStatusCode.OK, (await fixture.Portal.GetAsync(route)).StatusCode);
        }
        // The submission view stays reachable anonymously even with the gate on.
        Assert.Equal(HttpStatusCode.OK, (await gated.GetAsync($"api/form-data-service?id={id}")).StatusCode);
    }
}
