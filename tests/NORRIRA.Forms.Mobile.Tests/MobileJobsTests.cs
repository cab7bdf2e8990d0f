using System.Net;
using System.Net.Http.Json;
using System.Text;
using System.Text.Json;
using AutoMapper;
using MediatR;
using NORRIRA.Forms.Domain.Common.Helpers;
using NORRIRA.Forms.Interface.Adapter.DTO.FormsDTO;
using NORRIRA.Forms.Mobile.Application.Common;
using NORRIRA.Forms.Mobile.Application.Common.Extensions;
using NORRIRA.Forms.Mobile.Application.Services;
using NORRIRA.Forms.Mobile.Application.UseCases.api.FormsUsecase.Queries;
using NORRIRA.Forms.Mobile.Application.UseCases.app.FormsUsecases.Commands;
using NORRIRA.Forms.Mobile.Application.UseCases.app.FormsUsecases.Queries;
using NORRIRA.Forms.Mobile.Application.UseCases.app.PushNotifications.Commands;
using NORRIRA.Forms.Mobile.Application.UseCases.app.PushNotifications.Queries;
using NORRIRA.Forms.Mobile.Domain.Entities;
using NORRIRA.Forms.Shared.Enums;

namespace NORRIRA.Forms.Mobile.Tests;

/// <summary>Issue 7 jobs, sent through MediatR as the mobile UI sends them.</summary>
public class MobileJobsTests(MobileApiFactory api) : IClassFixture<MobileApiFactory>
{
    private async Task<Guid> CreateServerForm(string name)
    {
        var body = new StringContent($$"""
            {"name":"{{name}}","description":"Site visit","pages":[{"title":"Page 1","description":"First","order":1,"visibility":0,"viewItems":[
              {"type":"FormFieldRequestDto","id":"name","label":"Name","element":"input","fieldType":1,"visibility":0,"isRequired":true},
              {"type":"FormImageFieldRequestDto","id":"photo","label":"Photo","element":"image","fieldType":11,"imageType":0,"imageKey":"photo","visibility":0},
              {"type":"FormSectionRequestDto","id":"sec","label":"Checks","element":"section","hasMultiple":true,"fieldType":19,"visibility":0,
               "fields":[{"type":"FormFieldRequestDto","id":"note","label":"Note","element":"input","fieldType":1,"visibility":0}]}]}]}
            """, Encoding.UTF8, "application/json");
        var response = await api.CreateClient().PostAsync("api/v1/forms", body);
        Assert.Equal(HttpStatusCode.Created, response.StatusCode);
        return await response.Content.ReadFromJsonAsync<Guid>();
    }

    private static async Task<AppForm> DownloadForm(MobileHost mobile, Guid formId)
    {
        var dto = await mobile.Get<ISender>().Send(new GetFormById { FormId = formId });
        var appForm = mobile.Get<IMapper>().Map<AppForm>(dto);
        await mobile.Get<ISender>().Send(new StoreForms { Forms = [appForm] });
        return appForm;
    }

    [Fact]
    public async Task Browse_server_forms_paged_and_fetch_one()
    {
        var id = await CreateServerForm($"Browse {Guid.NewGuid():N}");
        await CreateServerForm($"Browse {Guid.NewGuid():N}");
        using var mobile = new MobileHost(api);
        var sender = mobile.Get<ISender>();

        var page = await sender.Send(new GetForms(1, 1));
        var form = await sender.Send(new GetFormById { FormId = id });
        var json = await sender.Send(new GetFormJsonById { FormId = id });

        Assert.Single(page.Items);
        Assert.True(page.HasNextPage);
        var items = form.Pages.Single().ViewItems;
        Assert.IsType<FormImageFieldRequestDto>(items[1]);
        Assert.Equal("note", Assert.IsType<FormSectionRequestDto>(items[2]).Fields.Single().Id);
        Assert.Equal(form.Name, json.Name);
        Assert.Contains("\"note\"", json.Json);
    }

    [Fact]
    public async Task Keep_forms_on_the_device()
    {
        var formId = await CreateServerForm($"Keep {Guid.NewGuid():N}");
        using var mobile = new MobileHost(api);
        var sender = mobile.Get<ISender>();
        var stored = await DownloadForm(mobile, formId);

        var fresh = mobile.Get<IMapper>().Map<AppForm>(await sender.Send(new GetFormById { FormId = formId }));
        fresh.FormName = "Renamed";
        await sender.Send(new UpdateAppForm { FormId = formId, Form = fresh });

        var local = Assert.Single(await sender.Send(new GetLocalForms()));
        Assert.Equal("Renamed", local.FormName);
        var loaded = await sender.Send(new GetAppForm { Id = stored.Id.ToString() });
        var form = FormSerializer.FromJson(global::LiteDB.JsonSerializer.Serialize(loaded.FormData));
        Assert.Equal(3, form.Pages.Single().ViewItems.Count);
        Assert.Equal(stored.Id, (await sender.Send(new GetAppFormByFormId { FormId = formId })).Id);
        Assert.Equal(1, await sender.Send(new DeleteAllForms()));
        Assert.Empty(await sender.Send(new GetLocalForms()));
    }

    [Fact]
    public async Task Fill_in_keeps_the_latest_answers_and_field_states()
    {
        using var mobile = new MobileHost(null);
        var sender = mobile.Get<ISender>();
        var requestId = Guid.NewGuid().ToString();

        var dataId = await sender.Send(new CreateFormData { RequestId = requestId, Latitude = 51.5, Longitude = -0.1 });
        Assert.Equal(dataId, await sender.Send(new CreateFormData { RequestId = requestId }));
        await sender.Send(new PatchFormData { RequestId = requestId, FormData = new() { ["name"] = "Ann" } });
        await sender.Send(new PatchFormData { RequestId = requestId, FormData = new() { ["name"] = "Bob", ["count"] = 3 } });
        await sender.Send(new PatchFieldState { FormDataId = dataId, FieldId = "name", Action = ActionType.Hide, Value = "kept" });
        await sender.Send(new PatchFieldState { FormDataId = dataId, FieldId = "name", Action = ActionType.Enable });

        var data = await sender.Send(new GetAppFormData { RequestId = requestId });
        Assert.Equal("Bob", data.Data.ToDictionary()["name"]);
        Assert.Equal(3, data.Data.ToDictionary()["count"]);
        Assert.Equal(51.5, data.StartLocation.Latitude);
        var state = await sender.Send(new GetFieldState { FormDataId = dataId, FieldId = "name" });
        Assert.Equal(ActionType.Enable, state.Action);
        Assert.Equal("kept", state.DefaultValue);
        Assert.True(await sender.Send(new VerifyFormDataExists { RequestId = requestId }));
        Assert.False(await sender.Send(new VerifyFormDataExists { RequestId = "other" }));
    }

    [Fact]
    public async Task Ready_fill_in_is_submitted_with_its_photo_and_found_on_the_server()
    {
        var formId = await CreateServerForm($"Submit {Guid.NewGuid():N}");
        using var mobile = new MobileHost(api);
        var sender = mobile.Get<ISender>();
        var appForm = await DownloadForm(mobile, formId);
        var requestId = appForm.Id.ToString();
        var photo = $"{Guid.NewGuid():N}.jpg";
        await File.WriteAllBytesAsync(Path.Combine(mobile.Folder, photo), [0xFF, 0xD8, 0xFF, 0xD9]);

        await sender.Send(new CreateFormData { RequestId = requestId });
        await sender.Send(new PatchFormData { RequestId = requestId, FormData = new() { ["name"] = "Ann", ["photo"] = new Dictionary<string, object> { ["fileName"] = photo, ["imageUrl"] = photo } } });
        await sender.Send(new FormReadyForSubmission { RequestId = requestId, Latitude = 51.5, Longitude = -0.1 });
        Assert.Equal(SubmissionResultType.Pending, (await sender.Send(new GetAppFormData { RequestId = requestId })).SubmissionResult);
        await mobile.Get<IFormDataSubmissionService>().RetryUnsentDataAsync();

        var data = await sender.Send(new GetAppFormData { RequestId = requestId });
        Assert.Equal(SubmissionResultType.Completed, data.SubmissionResult);
        Assert.NotNull(data.SubmittedOn);
        var cloudId = Assert.IsType<string>(data.CloudId);
        var onServer = JsonDocument.Parse(await api.CreateClient().GetStringAsync($"api/v1/form-data?Id={cloudId}")).RootElement;
        Assert.Equal("Ann", onServer.GetProperty("formData").GetProperty("name").GetString());
        Assert.True(File.Exists(Path.Combine(MobileApiFactory.ImageDirectory, photo)));
    }

    [Fact]
    public async Task Failed_upload_is_sent_again_on_the_next_run()
    {
        var formId = await CreateServerForm($"Retry {Guid.NewGuid():N}");
        var requestId = formId.ToString();
        string folder;
        using (var offline = new MobileHost(null))
        {
            folder = offline.Folder;
            var sender = offline.Get<ISender>();
            await sender.Send(new CreateFormData { RequestId = requestId });
            await sender.Send(new PatchFormData { RequestId = requestId, FormData = new() { ["name"] = "Ann" } });
            await sender.Send(new FormReadyForSubmission { RequestId = requestId });
            await offline.Get<IFormDataSubmissionService>().RetryUnsentDataAsync();

            var failed = await sender.Send(new GetAppFormData { RequestId = requestId });
            Assert.Equal(SubmissionResultType.Failed, failed.SubmissionResult);
            Assert.Null(failed.CloudId);
        }

        using var online = new MobileHost(api, folder);
        await online.Get<IFormDataSubmissionService>().RetryUnsentDataAsync();

        var sent = await online.Get<ISender>().Send(new GetAppFormData { RequestId = requestId });
        Assert.Equal(SubmissionResultType.Completed, sent.SubmissionResult);
        Assert.NotNull(sent.CloudId);
    }

    [Fact]
    public async Task Push_notices_are_stored_and_counted()
    {
        using var mobile = new MobileHost(null);
        var sender = mobile.Get<ISender>();

        await sender.Send(new StorePushNotificationMessage { Message = "Form updated" });
        await sender.Send(new StorePushNotificationMessage { Message = "Form updated again" });

        Assert.Equal(2, await sender.Send(new GetPendingNotificationsCount()));
    }

    [Fact]
    public async Task Route_polyline_is_decoded_saved_and_loaded_by_route()
    {
        using var mobile = new MobileHost(null);
        var routes = mobile.Get<RoutePolylineService>();

        var decoded = await routes.DecodePolylineAsync("r1", "_p~iF~ps|U_ulLnnqC_mqNvxq`@");
        await routes.DecodeAndSavePolylineAsync("r1", "_p~iF~ps|U", null);
        await routes.DecodeAndSavePolylineAsync("r1", "_p~iF~ps|U_ulLnnqC_mqNvxq`@", null);
        var loaded = await routes.GetRoutePolylineAsync("r1");

        Assert.Equal([(38.5, -120.2), (40.7, -120.95), (43.252, -126.453)], decoded.DecodedPoints.Select(p => (p.Latitude, p.Longitude)));
        Assert.Equal(3, loaded.DecodedPoints.Count);
        Assert.Equal(-126.453, loaded.DecodedPoints[2].Longitude);
    }
}
