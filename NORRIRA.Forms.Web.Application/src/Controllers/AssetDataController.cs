/*
 * Serves asset data over OData-routed endpoints. Get returns a fixed list of three dynamic
 * entities, and the OData query options in the request are applied to it. GetItem builds a fetch
 * request from query-string values plus organisation and user ids from the request context, then
 * hands it to the view-data fetcher. ODataStreamResult writes a queryable sequence as an OData
 * JSON payload one item at a time. YourDataService builds a 1000-item queryable of
 * dictionary-backed objects.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.OData.Query;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Dynamic;
using System.Threading.Tasks;
using NORRIRA.Forms.Interface.Adapter.DTO.FormsDataDTO;
using NORRIRA.Forms.Interface.Adapter.Models.DataView;
using NORRIRA.Forms.Shared;
using NORRIRA.Forms.Shared.Constants;
using NORRIRA.Forms.Shared.Models;
using NORRIRA.Forms.Application.Services;
using LANBERO.Domain.Service.Providers.Http;

namespace NORRIRA.Forms.Web.Application.Controllers;


[ApiController]
[Route("odata/[controller]")]
public class AssetDataController : ControllerBase
{
    private readonly FormViewDataFetchBase _viewDataFetch;
    
    public AssetDataController(
            FormDataCreateBase formDataCreateBase,
            FormDataFetchBase formDataFetchBase,
            FormViewDataFetchBase formViewDataFetchBase)
    {
        _viewDataFetch = formViewDataFetchBase;
    }

    [HttpGet]
    [EnableQuery]
    public IActionResult Get()
    {
        // Ids come from new Guids, so the same entity gets a different Id on every request.
        var data = new List<DynamicEntity>
            {
                new DynamicEntity
                {
                    Id = Guid.NewGuid().ToString(),
                    Properties = new Dictionary<string, object?>
                    {
                        { "Name", "Laptop" },
                        { "Category", "Electronics" },
                        { "Price", 1200.50m }
                    }
                },
                new DynamicEntity
                {
                    Id = Guid.NewGuid().ToString(),
                    Properties = new Dictionary<string, object?>
                    {
                        { "Name", "Book" },
                        { "Category", "Books" },
                        { "Price", 15.99m }
                    }
                },
                new DynamicEntity
                {
                    Id = Guid.NewGuid().ToString(),
                    Properties = new Dictionary<string, object?>
                    {
                        { "Name", "Phone" },
                        { "Category", "Electronics" },
                        { "Price", 800.00m }
                    }
                }
            };

        return Ok(data);
    }

    [HttpGet("get-item")]
    [EnableQuery]
    public async Task<IActionResult> GetItem([FromQuery] FormDataQueryStringParams queryParams)
    {
        var data = new FormDataFetch()
        {
            Id = queryParams.Id,
            RequestId = queryParams.RequestId,
            IncludeForm = queryParams.IncludeForm
        };

        // Any exception from these identity lookups is swallowed. The fetch then still runs with
        // whatever metadata was added before the failure, and OwnerId may stay unset.
        try
        {
            data.Metadata.Add("OrgId", HttpContextProvider.GetOrganisationId());
            data.Metadata.Add("UserId", HttpContextProvider.GetId());
            data.OwnerId = HttpContextProvider.GetOrganisationId();
        }
        catch
        {

        }

        var result = await _viewDataFetch.ProcessFetchViewAsync(data);

        return Ok(result);
    }
}

public class ODataStreamResult : IActionResult
{
    private readonly IQueryable<object> _data;
    private readonly long _totalCount;

    public ODataStreamResult(IQueryable<object> data, long totalCount)
    {
        _data = data;
        _totalCount = totalCount;
    }

    public async Task ExecuteResultAsync(ActionContext context)
    {
        var response = context.HttpContext.Response;
        response.ContentType = "application/json; charset=utf-8";
        response.Headers.Add("OData-Version", "4.0");

        // leaveOpen keeps the response body stream open when the writer is disposed.
        await using var writer = new StreamWriter(
            response.Body,
            System.Text.Encoding.UTF8,
            leaveOpen: true);

        // The envelope is written by hand. The count comes from the constructor, not from the
        // items enumerated below, so the two can differ.
        await writer.WriteAsync(
            $"{{\"@odata.context\":\"/odata/$metadata#DynamicData\"," +
            $"\"@odata.count\":{_totalCount}," +
            $"\"value\":[");

        // The flag puts a comma before every item except the first. For items a, b and c the
        // output is a, then ",b", then ",c".
        bool first = true;

        foreach (var item in _data)
        {
            if (!first)
            {
                await writer.WriteAsync(",");
            }
            first = false;

            // The declared type is object, so System.Text.Json serializes each item by its runtime
            // type.
            var json = System.Text.Json.JsonSerializer.Serialize(item);

            await writer.WriteAsync(json);
            // Flushing after each item sends it to the client immediately instead of buffering the
            // whole array.
            await writer.FlushAsync();
        }

        // Closes the value array and the outer object opened above.
        await writer.WriteAsync("]}");
        await writer.FlushAsync();
    }
}
public class YourDataService : IYourDataService
{
    public IQueryable<object> GetDynamicData()
    {
        List<object> items = new List<object>();
        // For example, i = 3 gives Value 31.5 and Category "Odd", and i = 4 gives 42.0 and "Even".
        for (int i = 1; i <= 1000; i++)
        {
            // Viewing the ExpandoObject as a dictionary lets properties be added by string key.
            var item = new ExpandoObject() as IDictionary<string, object>;
            item["Id"] = i;
            item["Name"] = $"Item {i}";
            item["Value"] = i * 10.5;
            item["Category"] = i % 2 == 0 ? "Even" : "Odd";
            items.Add(item);
        }

        return items.AsQueryable();
    }
}
