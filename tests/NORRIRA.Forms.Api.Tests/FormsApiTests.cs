/*
 * Exercises form records and form resources through the API host from ApiFactory. It covers
 * creating a form, versioning on update, the stored JSON layout, paged lists, autocomplete and
 * lookups. It then runs the access gate against a gated and an open host side by side. FormBody
 * builds a fixed three-item page, and CreateForm posts it and asserts 201. Unique appends a GUID
 * to names so that filtered lists in the shared, persistent test database match only the current
 * test's rows.
 */
using System.Net;
using System.Net.Http.Json;
using System.Text;
using System.Text.Json;
using LANBERO.Infrastructure.PushNotification;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using SQL.Persistence;

namespace NORRIRA.Forms.Api.Tests;

[Collection("api")]
/// <summary>Issue 4 jobs: forms and form resources through the API as Program starts it.</summary>
public class FormsApiTests(ApiFactory factory) : IClassFixture<ApiFactory>
{
    private readonly HttpClient client = factory.CreateClient();

    /// <summary>
    /// Name and description go into the JSON unescaped, so callers pass text without quotes or
    /// backslashes. The page holds a required name field, an image and a repeated section with one
    /// note field.
    /// </summary>
    internal static StringContent FormBody(string name, string description) => new($$"""
        {"name":"{{name}}","description":"{{description}}","pages":[{"title":"Page 1","description":"First","order":1,"visibility":0,"viewItems":[
          {"type":"FormFieldRequestDto","id":"name","label":"Name","element":"input","fieldType":1,"visibility":0,"isRequired":true},
          {"type":"FormImageFieldRequestDto","id":"photo","label":"Photo","element":"image","fieldType":11,"imageType":0,"imageKey":"photo","visibility":0},
          {"type":"FormSectionRequestDto","id":"sec","label":"Checks","element":"section","hasMultiple":true,"fieldType":19,"visibility":0,
           "fields":[{"type":"FormFieldRequestDto","id":"note","label":"Note","element":"input","fieldType":1,"visibility":0}]}]}]}
        """, Encoding.UTF8, "application/json");

    internal static async Task<Guid> CreateForm(HttpClient client, string name, string description = "Daily check")
    {
        var response = await client.PostAsync("api/v1/forms", FormBody(name, description));
        Assert.Equal(HttpStatusCode.Created, response.StatusCode);
        return await response.Content.ReadFromJsonAsync<Guid>();
    }

    /// <summary>
    /// GetStringAsync throws on a non-success status, so any failing read fails the test here.
    /// </summary>
    private async Task<JsonElement> GetJson(string url) => JsonDocument.Parse(await client.GetStringAsync(url)).RootElement;

    private static string Unique(string name) => $"{name} {Guid.NewGuid():N}";

    [Fact]
    public async Task Create_form_stores_layout_and_first_version()
    {
        var id = await CreateForm(client, Unique("Create"));

        var form = await GetJson($"api/v1/forms/{id}");
        Assert.Equal(1, form.GetProperty("versionId").GetInt32());
        // The uniqueId, which FormDataApiTests sends with each submission, is a 24-character
        // string.
        Assert.Equal(24, form.GetProperty("uniqueId").GetString()!.Length);
        var items = form.GetProperty("pages")[0].GetProperty("viewItems");
        Assert.Equal(3, items.GetArrayLength());
        // Contains rather than Equal, so a type tag that carries more than the bare class name
        // still passes.
        Assert.Contains("FormSectionRequestDto", items[2].GetProperty("type").GetString());
        Assert.Equal("note", items[2].GetProperty("fields")[0].GetProperty("id").GetString());
    }

    [Fact]
    public async Task Update_form_adds_a_version_and_sends_the_push_notice()
    {
        var name = Unique("Update");
        var id = await CreateForm(client, name);

        // Putting the same layout again with only a new description still raises the version from
        // 1 to 2.
        var response = await client.PutAsync($"api/v1/forms/{id}", FormBody(name, "Changed"));

        Assert.Equal(HttpStatusCode.OK, response.StatusCode);
        var form = await GetJson($"api/v1/forms/{id}");
        Assert.Equal("2", form.GetProperty("version").GetString());
        Assert.Equal("Changed", form.GetProperty("description").GetString());
        // The push service comes from the shared fixture's container and keeps every notice it
        // sent, so the lookup filters on this form's id in the notice data.
        var notice = Assert.Single(factory.Services.GetRequiredService<OneSignalService>().Sent, n => (Guid)n.Data!["formId"] == id);
        // The notice carries both the new and the previous version number.
        Assert.Equal(2, notice.Data!["version"]);
        Assert.Equal(1, notice.Data["oldVersion"]);
    }

    [Fact]
    public async Task Get_form_as_json_holds_the_stored_layout()
    {
        var name = Unique("Json");
        var id = await CreateForm(client, name);

        var form = await GetJson($"api/v1/forms/{id}/json");

        Assert.Equal(name, form.GetProperty("name").GetString());
        // The json property is a string holding the layout, so it is parsed a second time; its
        // title is the form's name.
        var layout = JsonDocument.Parse(form.GetProperty("json").GetString()!).RootElement;
        Assert.Equal(name, layout.GetProperty("title").GetString());
        Assert.Equal(3, layout.GetProperty("pages")[0].GetProperty("viewItems").GetArrayLength());

        // A record whose current version is not set answers with an empty layout.
        using (var scope = factory.Services.CreateScope())
            await scope.ServiceProvider.GetRequiredService<DbContextBase>().Database.ExecuteSqlAsync($"UPDATE dbo.\"FormRecord\" SET \"CurrentVersionId\" = NULL WHERE \"Id\" = {id}");
        // With no current version, the JSON route answers an empty string and the form route an
        // empty page list, not an error.
        Assert.Equal("", (await GetJson($"api/v1/forms/{id}/json")).GetProperty("json").GetString());
        Assert.Empty((await GetJson($"api/v1/forms/{id}")).GetProperty("pages").EnumerateArray());
    }

    [Fact]
    public async Task List_forms_shows_description_and_version_count()
    {
        var name = Unique("List");
        var id = await CreateForm(client, name, "Listed");
        await client.PutAsync($"api/v1/forms/{id}", FormBody(name, "Listed v2"));

        // The name holds a space, so it is escaped for the query string; its GUID makes the filter
        // match one row.
        var list = await GetJson($"api/v1/forms?Filter={Uri.EscapeDataString(name)}&Page=1&PageSize=10");

        var row = Assert.Single(list.GetProperty("items").EnumerateArray());
        // After one update the row shows the newer description and counts two versions.
        Assert.Equal("Listed v2", row.GetProperty("description").GetString());
        Assert.Equal(2, row.GetProperty("versionsCount").GetInt32());
    }

    [Fact]
    public async Task List_forms_with_a_filter_that_matches_nothing_is_empty()
    {
        var list = await GetJson($"api/v1/forms?Filter={Guid.NewGuid():N}&Page=1&PageSize=10");

        // A filter that matches nothing gives totalCount 0 and an empty items array, not 404.
        Assert.Equal(0, list.GetProperty("totalCount").GetInt32());
        Assert.Empty(list.GetProperty("items").EnumerateArray());
    }

    [Fact]
    public async Task Autocomplete_forms_gives_id_and_label()
    {
        var name = Unique("Auto");
        var id = await CreateForm(client, name);

        var list = await GetJson($"api/v1/forms/auto-complete?Filter={Uri.EscapeDataString(name)}&Page=1&PageSize=5");

        var row = Assert.Single(list.GetProperty("items").EnumerateArray());
        Assert.Equal(id, row.GetProperty("id").GetGuid());
        Assert.Equal(name, row.GetProperty("label").GetString());
    }

    [Fact]
    public async Task Unknown_form_id_is_not_found()
    {
        // A random Guid names no form, and the route answers 404.
        var response = await client.GetAsync($"api/v1/forms/{Guid.NewGuid()}");

        Assert.Equal(HttpStatusCode.NotFound, response.StatusCode);
    }

    [Fact]
    public async Task Form_resource_create_patch_get_list_and_autocomplete()
    {
        var formId = await CreateForm(client, Unique("Resources"));
        var name = Unique("Pump");
        // The create call answers 201 with the new resource's Guid as the body.
        var created = await client.PostAsJsonAsync("api/v1/form-resources", new { resourceName = name, formRecordId = formId });
        Assert.Equal(HttpStatusCode.Created, created.StatusCode);
        var id = await created.Content.ReadFromJsonAsync<Guid>();

        // PATCH sends the whole resource again with a changed name and answers 204 No Content.
        var patched = await client.PatchAsJsonAsync($"api/v1/form-resources/{id}", new { resourceName = name + " B", formRecordId = formId });

        Assert.Equal(HttpStatusCode.NoContent, patched.StatusCode);
        var resource = await GetJson($"api/v1/form-resources/{id}");
        Assert.Equal(name + " B", resource.GetProperty("resourceName").GetString());
        var list = await GetJson($"api/v1/form-resources?Filter={Uri.EscapeDataString(name)}");
        // Filtering by the original name still finds the renamed resource, since the new name only
        // appends " B".
        Assert.Equal(id, Assert.Single(list.GetProperty("items").EnumerateArray()).GetProperty("id").GetGuid());
        var auto = await GetJson($"api/v1/form-resources/auto-complete?Filter={Uri.EscapeDataString(name)}");
        Assert.Equal(name + " B", Assert.Single(auto.GetProperty("items").EnumerateArray()).GetProperty("label").GetString());
    }

    [Fact]
    public async Task Form_resource_with_an_empty_name_is_refused()
    {
        var formId = await CreateForm(client, Unique("Refused"));

        var response = await client.PostAsJsonAsync("api/v1/form-resources", new { resourceName = "", formRecordId = formId });

        Assert.Equal(HttpStatusCode.BadRequest, response.StatusCode);
    }
}

/// <summary>
/// Takes both fixtures at once so the same anonymous call can be compared with
/// EnableFormsAuthorization on and off.
/// </summary>
[Collection("api")]
/// <summary>Issue 4 job 7: the forms access gate (EnableFormsAuthorization).</summary>
public class FormsGateTests(GatedApiFactory gated, ApiFactory open) : IClassFixture<GatedApiFactory>, IClassFixture<ApiFactory>
{
    [Theory]
    [InlineData("api/v1/forms")]
    [InlineData("api/v1/form-resources")]
    public async Task Anonymous_calls_get_401_when_the_gate_is_on_and_pass_when_off(string url)
    {
        // The gated host answers 401 to a call without credentials, while the open host answers
        // the same call with 200.
        Assert.Equal(HttpStatusCode.Unauthorized, (await gated.CreateClient().GetAsync(url)).StatusCode);
        Assert.Equal(HttpStatusCode.OK, (await open.CreateClient().GetAsync(url)).StatusCode);
    }
}
