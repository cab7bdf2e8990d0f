/*
 * Exposes a paged auto-complete endpoint for form resources that forwards the search term and page
 * to a backend lookup and reshapes its result for the browser. The constructor adds the form view
 * item and validation converters to the injected HTTP client service. RegisterApi maps the route,
 * and its handler receives GenericAutoComplete as an injected parameter.
 */
using System;
using System.Linq;
using System.Text.Json.Serialization;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using NORRIRA.Forms.Interface.Adapter.Converters;
using NORRIRA.Forms.Interface.Adapter.DTO.FormsDTO;
using LANBERO.Http;
using LANBERO.UI.Models;
using LANBERO.UI.Services.Helpers;
using LANBERO.UI.Services.Interfaces;

namespace NORRIRA.Forms.UI.Services.Api;

public class FormResourceServiceApi : MinimalApiService
{
    private readonly IHttpClientService _httpClientService;

    public FormResourceServiceApi(IHttpClientService httpClientService, IRazorPartialToStringRenderer razorPartialToStringRenderer)
    {
        _httpClientService = httpClientService;
        _httpClientService.AddConverters(new FormViewItemConverter(), new FormValidationDtoConverter());
    }

    private static void RegisterApi(WebApplication app)
    {
        app.MapGet("/api/form-resource-service/auto-complete", async ([FromQuery] string? term, [FromQuery] int page, GenericAutoComplete autoComplete) =>
        {
            // term may be null and is passed unchanged, together with page, to the backend
            // auto-complete path.
            var response = await autoComplete.Search<AutoCompleteResponseDto>("api/v1/form-resources/auto-complete", term, page);
            // Each backend item becomes a text/id pair next to hasNextPage, so the caller can ask
            // for more pages. Select is deferred, so the mapping runs only when the result is
            // serialized.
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
}
