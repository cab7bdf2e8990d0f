/*
 * Serves two GET routes for the UI. One fetches a form's collected data from the backend and
 * returns it already rendered as HTML inside JSON; the other relays a stored image. Both build a
 * relative backend URL and send it through the injected HTTP client service under one client key.
 * FetchData renders the reply with the Razor partial renderer, using _DataView unless the caller
 * names another view. FetchImage turns every failure into a 404.
 */
using System.Text.Json.Serialization;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Extensions;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Net.Http.Headers;
using NORRIRA.Forms.UI.Services.Models;
using LANBERO.UI.Models;
using AppModels = NORRIRA.Forms.Interface.Adapter.Models;
using LANBERO.Http;
using LANBERO.Http.Common.Contexts;
using LANBERO.Http.Common.Extensions;
using NORRIRA.Forms.Interface.Adapter.Converters;
using LANBERO.UI.Services.Interfaces;


namespace NORRIRA.Forms.UI.Services.Api
{
    public class FormDataServiceApi : MinimalApiService
    {
        private readonly IHttpClientService _httpClientService;
        private readonly IRazorPartialToStringRenderer razorPartialToStringRenderer;

        /// <summary>
        /// Adds DataItemConverter to the HTTP client service once per instance, before any call
        /// below uses that service.
        /// </summary>
        public FormDataServiceApi(IHttpClientService httpClientService, IRazorPartialToStringRenderer razorPartialToStringRenderer)
        {
            _httpClientService = httpClientService;
            this.razorPartialToStringRenderer = razorPartialToStringRenderer;


            _httpClientService.AddConverters(new DataItemConverter());
        }

        /// <summary>
        /// Registration of APIs
        /// </summary>
        /// <param name="app"></param>
        private static void RegisterApi(WebApplication app)
        {    
            // UIFormDataQueryParams.BindAsync builds the query-params argument. view is an
            // optional partial name that is passed on to FetchData.
            app.MapGet("/api/form-data-service", async (UIFormDataQueryParams queryParams
                , [FromQuery] string? view, FormDataServiceApi service, HttpContext context) =>
            {
                var result = await service.FetchData(queryParams, view);
                return Results.Ok(result);
            });

            // This is the image route that _ImageDataView puts into each img src.
            app.MapGet("/api/form-data-service/image", async ([FromQuery] string fileName, FormDataServiceApi service, HttpContext context) =>
            {
                return await service.FetchImage(fileName);
            });

        }

        /// <summary>
        /// Called when getting actual viewing of parsed data
        /// </summary>
        /// <param name="queryParams"></param>
        /// <param name="viewPath"></param>
        /// <returns></returns>
        private async Task<JsonResult> FetchData(UIFormDataQueryParams queryParams, string? viewPath = null)
        {
            // Null ids become empty strings. IncludeForm is always sent as True, whatever the
            // caller passed.
            var queryFineTunedParams = new Dictionary<string, string>
            {
                {"Id", queryParams.Id == null ? "" : queryParams.Id },
                {"RequestId", queryParams.RequestId == null ? "" : queryParams.RequestId },
                {"IncludeForm", "True" }
            };

            // QueryBuilder URL-encodes each pair. Id 'a1' with no RequestId gives a URL such as
            // 'api/v1/form-data/view?Id=a1&RequestId=&IncludeForm=True'.
            var builder = new QueryBuilder(queryFineTunedParams);
            var requestUrl = $"api/v1/form-data/view{builder.ToQueryString()}";

            var endpoint = HttpRequestContext.Builder
                .SetUrl(requestUrl)
                .SetClientKey("PortalApi");

            viewPath ??= "_DataView";
            var result = await _httpClientService.GetAsync<AppModels.DataView.FormViewData>(endpoint);

            // The backend result goes to the chosen partial, and its markup is placed in the JSON
            // reply next to IsSuccess.
            string htmlContent =
                razorPartialToStringRenderer.RenderPartialToStringAsync<AppModels.DataView.FormViewData>(
                    viewPath, result.GetResult()).Result;

            //// Return HTML content as part of the JSON response
            return new JsonResult(new { IsSuccess = result.IsSuccess, Result = htmlContent });
        }

        private async Task<IResult> FetchImage(string fileName)
        {
            // Empty names and the bare dot segments are refused with 404 before any backend call
            // is made.
            if (string.IsNullOrEmpty(fileName) || fileName == "." || fileName == "..")
            {
                return Results.NotFound();
            }

            // EscapeDataString also encodes '/', so the name stays one path segment. Example: 'a
            // b/c.png' becomes 'a%20b%2Fc.png'.
            var requestUrl = $"api/v1/form-data/image/{Uri.EscapeDataString(fileName)}";

            var endpoint = HttpRequestContext.Builder
                .SetUrl(requestUrl)
                .SetClientKey("PortalApi");

            try
            {
                var result = await _httpClientService.GetAsync<byte[]>(endpoint);

                // A non-success status throws here. Like any other exception in this block, it
                // ends in a 404.
                result.HttpResponse.EnsureSuccessStatusCode();

                string? contentType = null;
                var headers = result.HttpResponse.Content.Headers;
                {
                    // This is null when the backend sends no content type, and Results.File then
                    // uses application/octet-stream.
                    contentType = headers?.ContentType?.MediaType;
                }

                // The bytes are read from the raw response content, not from the typed result.
                return Results.File(await result.HttpResponse.Content.ReadAsByteArrayAsync(), contentType);
            }
            catch (Exception)
            {
                return Results.NotFound();
            }
        }
    }
}
