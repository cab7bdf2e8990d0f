/*
 * Maps browser-facing endpoints that create, update, read and auto-complete forms, each forwarding
 * to the backend forms API through the injected HTTP client service under the PortalApi client
 * key. Handlers receive a FormsServiceApi instance as a parameter and call its private helpers.
 * Each helper builds the request context, sends it, throws on a non-success status and wraps the
 * outcome in a small anonymous object. The constructor adds the form view item and validation
 * converters to that client service, so they are in place before any helper sends a request.
 */
using System;
using System.Linq;
using System.Text.Json.Serialization;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using NORRIRA.Forms.Interface.Adapter.Converters;
using NORRIRA.Forms.Interface.Adapter.DTO.FormsDTO;
using LANBERO.Http;
using LANBERO.Http.Common.Contexts;
using LANBERO.Http.Common.Extensions;
using LANBERO.UI.Models;
using LANBERO.UI.Services.Helpers;
using LANBERO.UI.Services.Interfaces;

namespace NORRIRA.Forms.UI.Services.Api;

public class FormsServiceApi : MinimalApiService
{
    private readonly IHttpClientService _httpClientService;

    public FormsServiceApi(IHttpClientService httpClientService, IRazorPartialToStringRenderer razorPartialToStringRenderer)
    {
        _httpClientService = httpClientService;
        _httpClientService.AddConverters(new FormViewItemConverter(), new FormValidationDtoConverter());
    }

    private static void RegisterApi(WebApplication app)
    {
        // The id query value is bound but not forwarded, and UpSertForm always posts to the
        // collection path.
        app.MapPost("/api/form-service/post", async (FormRequestDto model, [FromQuery] Guid? id, FormsServiceApi formsServiceApi) =>
        {
            return Results.Ok(await formsServiceApi.UpSertForm(model));
        });
        app.MapPost("/api/form-service/update", async (FormRequestDto model, [FromQuery] Guid id, FormsServiceApi formsServiceApi) =>
        {
            return Results.Ok(await formsServiceApi.Put(model, id));
        });
        app.MapGet("/api/form-service/json", async ([FromQuery] Guid id, FormsServiceApi formsServiceApi) =>
        {
            return Results.Ok(await formsServiceApi.GetFormJson(id));
        });
        app.MapGet("/api/form-service/auto-complete", async ([FromQuery] string? term, [FromQuery] int page, GenericAutoComplete autoComplete) =>
        {
            var response = await autoComplete.Search<AutoCompleteResponseDto>("api/v1/forms/auto-complete", term, page);
            return Results.Ok(new JsonResult(new
            {
                items = response.Items.Select(x =>
                {
                    return new
                    {
                        text = x.Label,
                        id = x.Id
                    };
                }),
                hasNextPage = response.HasNextPage
            }));
        });
    }

    private async Task<object> GetFormJson(Guid id)
    {
        // The Guid is concatenated in its default format, so id
        // 1b4e28ba-2fa1-11d2-883f-0016d3cca427 gives
        // api/v1/forms/1b4e28ba-2fa1-11d2-883f-0016d3cca427/json.
        var result = await _httpClientService.GetAsync<FormJsonResponseDto>(HttpRequestContext.Builder
            .SetUrl(@"api/v1/forms" + "/" + id + "/json")
            .SetClientKey("PortalApi"));

        // Throws on a non-2xx status, so the endpoint fails instead of returning success set to
        // false.
        result.HttpResponse.EnsureSuccessStatusCode();

        return new
        {
            success = result.IsSuccess,
            data = result.GetResult()
        };
    }

    private async Task<object> UpSertForm(FormRequestDto model)
    {
        // The Guid parsed from the response body is not passed back, and callers receive only the
        // success flag.
        var result = await _httpClientService.PostAsync<Guid>(HttpRequestContext.Builder
            .SetUrl(@"api/v1/forms")
            .SetModel(model)
            .SetClientKey("PortalApi"));

        result.HttpResponse.EnsureSuccessStatusCode();

        return new
        {
            success = result.IsSuccess
        };
    }

    private async Task<object> Put(FormRequestDto model, Guid id)
    {
        // Sends the model to api/v1/forms/{id}, with id taken from the required query parameter.
        var result = await _httpClientService.PutAsync<object>(HttpRequestContext.Builder
            .SetUrl(@"api/v1/forms" + "/" + id)
            .SetModel(model)
            .SetClientKey("PortalApi"));

        result.HttpResponse.EnsureSuccessStatusCode();
        return new
        {
            success = result.IsSuccess
        };
    }
}
