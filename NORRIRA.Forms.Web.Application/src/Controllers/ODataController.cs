/*
 * Serves dynamic OData feeds of form records. Values placed in HttpContext.Items before the action
 * runs drive the output: "DynamicRoute", "RouteDocumentItems" and "DynamicEdmModel". When the
 * route is a GUID and column definitions are present, records for that form are fetched and each
 * becomes an entity whose columns follow the definitions. Query options are then applied, and rows
 * are written flat inside an OData envelope. Any other string route gets fixed sample rows, and a
 * request with no route value gets 404. The controller reads these Items entries but never sets
 * them.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.OData.Query;
using Microsoft.OData.Edm;
using NORRIRA.Forms.Application.UseCases.FormDataStorage.Queries;
using NORRIRA.Forms.Domain.Entities;
using NORRIRA.Forms.Interface.Adapter.Models.DataView;
using Asp.Versioning;
using MediatR;
using NORRIRA.Forms.Interface.Adapter.Providers;
using NORRIRA.Forms.Web.Application.Common.Authorization;
using NORRIRA.Forms.Web.Application.Common.MiddleWares;
using LANBERO.Application.UseCases;
using LANBERO.Shared.DTOs;

namespace NORRIRA.Forms.Web.Application.Controllers;

[ApiController, BasicAuthorize, AllowAnonymous]
[Route("odata")]
[ApiVersion("1")]
public class ODataController : ControllerBase
{
    private readonly ISender _sender;

    public ODataController(ISender sender)
    {
        _sender = sender;
    }

    /// <summary>
    /// The root metadata endpoint always answers 204 with no body.
    /// </summary>
    [HttpGet("$metadata")]
    public IActionResult GetMetadata()
    {
        return NoContent();
    }
    
    [HttpGet("{route}/$metadata")]
    public IActionResult GetMetadata(string route)
    {
        // Returns the EDM model only when the Items entry is an IEdmModel, otherwise 200 with no
        // body; the route parameter itself is not read.
        if (HttpContext.Items.TryGetValue("DynamicEdmModel", out var routeObj))
        {
            if(routeObj is IEdmModel edmModel)
                return Ok(edmModel);
        }
        return Ok();
    }

    // GET /odata/{dynamicName}
    // The query options apply to the rows inside the OData envelope ([EnableQuery] would apply them to the envelope).
    [HttpGet("{*route}")]
    public async Task<IActionResult> Get(ODataQueryOptions<DynamicEntity> queryOptions)
    {
        if (HttpContext.Items.TryGetValue("DynamicRoute", out object routeNameObj))
        {
            if (routeNameObj is string routeName)
            {
                // Only a route that parses as a GUID and has column definitions in Items reaches
                // real data; any other string route falls through to the sample rows.
                if (Guid.TryParse(routeName, out Guid formId) &&
                    HttpContext.Items.TryGetValue("RouteDocumentItems", out var routeItems))
                {
                    // Retrieve dynamic metadata
                    var metadataFields = Request.Query.ToDictionary(k => k.Key, v => v.Value.ToString());
                    var documentHeaders = routeItems as IList<ODataDocumentItem>;

                    // One open entity per record
                    var odataList = new List<DynamicEntity>();

                    var formRecords = await _sender.Send(new FetchAllFormData { FormId = formId, MetaData = metadataFields });
                    var items = formRecords.Items;
                    // One data source is reused for all records, and UpdateSource must swap in
                    // each record's data before GetValue runs, so lookups read the current record.
                    var dictReader = new DictionaryDataSource(new Dictionary<string, object>());
                    
                    foreach (var record in items)
                    {
                        dictReader.UpdateSource(record.FormData);
                        // Convert object properties to dictionary
                        var entity = new DynamicEntity { Id = record.Id ?? "" };

                        foreach (var item in documentHeaders)
                        {
                            // A definition with a blank key still adds its column, holding an
                            // empty string, so every entity carries one column per definition.
                            if (string.IsNullOrWhiteSpace(item.Key))
                            {
                                entity.Properties[item.Name] = string.Empty;
                                continue;
                            }
                            
                            var value = dictReader.GetValue(item.Key);
                            // Non-null values get the definition's prefix, so a prefix of "EUR "
                            // and a value of 12 become "EUR 12"; a null value becomes an empty
                            // string, and every column ends up a string.
                            entity.Properties[item.Name]  = value != null ? $"{item.Prefix}{value}" ?? string.Empty : string.Empty;
                        }

                        // Add the record to the final odata list
                        odataList.Add(entity);
                    }

                    // The raw $select is split at commas and trimmed, so "Name, Price" becomes
                    // ["Name", "Price"]; with no $select it is null and Row keeps every column.
                    var selected = queryOptions.SelectExpand?.RawSelect?.Split(',', StringSplitOptions.TrimEntries);
                    // ApplyTo's second argument lists options to ignore, so filter, order and
                    // paging act on the entities while $select is left to Row; this keeps the
                    // results typed as DynamicEntity for the Cast.
                    var odataResponse = new ODataResponse<IEnumerable<object>>
                    {
                        ODataContext = $"{Request.Scheme}://{Request.Host}/api/v1/odata/{routeNameObj}/$metadata#AssetData",
                        Value = queryOptions.ApplyTo(odataList.AsQueryable(), AllowedQueryOptions.Select).Cast<DynamicEntity>().AsEnumerable()
                            .Select(row => Row(row, selected))
                    };
                    
                    Response.Headers.Add("OData-Version", "4.0");
                    return Ok(odataResponse);
                }

                // Sample data
                var sampleList = new List<DynamicEntity>
                {
                    new DynamicEntity
                    {
                        // Sample ids are freshly generated on each request.
                        Id = Guid.NewGuid().ToString(),
                        Properties = new Dictionary<string, object>{
                            {"Name", "Laptop"},
                            {"Category", "Electronics"},
                            {"Price", 1200.50m}
                        }
                    },
                    new DynamicEntity
                    {
                        Id = Guid.NewGuid().ToString(),
                        Properties = new Dictionary<string, object>{
                            {"Name", "Book"},
                            {"Category", "Books"},
                            {"Price", 15.99m}
                        }
                    },
                    new DynamicEntity
                    {
                        Id = Guid.NewGuid().ToString(),
                        Properties = new Dictionary<string, object>{
                            {"Name", "Phone"},
                            {"Category", "Electronics"},
                            {"Price", 800.00m}
                        }
                    }
                }.Select(item =>
                {
                    // Convert object properties to dictionary
                    var row = new Dictionary<string, object> { { "Id", item.Id } };
                    // Sample rows are flattened with Id first and returned without applying any
                    // query options.
                    if (item.Properties != null)
                        foreach (var kv in item.Properties)
                            row[kv.Key] = kv.Value;
                    return row;
                });
                var sampleResponse = new ODataResponse<IEnumerable<object>>
                {
                    ODataContext = $"{Request.Scheme}://{Request.Host}/api/v1/odata/{routeNameObj}/$metadata#AssetData",
                    Value = sampleList
                };
                Response.Headers.Add("OData-Version", "4.0");
                return Ok(sampleResponse);
            }
        }

        // Reached when Items has no "DynamicRoute" entry or its value is not a string.
        return NotFound();
    }

    // A row is written flat: its Id and its columns, or only the $select-ed ones.
    private static IDictionary<string, object?> Row(DynamicEntity row, string[]? selected) => new Dictionary<string, object?>(
        row.Properties.Prepend(new("Id", row.Id)).Where(p => selected == null || selected.Contains("*") || selected.Contains(p.Key)));

    /// <summary>
    /// Flattens nested form data into one level of string values. Each key is replaced by the label
    /// of the first field with a matching Id, or kept when none matches. Nested keys are joined to
    /// their parent with "-"; for example, {"f1": {"f2": 5}}, with labels Address and Zip, gives
    /// "Address-Zip" = "5".
    /// </summary>
    private static Dictionary<string, object> FlattenDictionary(
        Dictionary<string, object> dict,
        IList<FormField> formFields, 
        string parentKey = "")
    {
        var result = new Dictionary<string, object>();

        foreach (var kvp in dict)
        {
            var label = formFields.FirstOrDefault(x => x.Id == kvp.Key)?.Label ?? kvp.Key;
            var key = string.IsNullOrEmpty(parentKey) ? label : parentKey + "-" + label;

            if (kvp.Value is Dictionary<string, object> nestedDict)
            {
                // Recursively flatten nested dictionaries
                foreach (var item in FlattenDictionary(nestedDict, formFields, key))
                {
                    // Values from nested levels are stored as strings, so every value in the
                    // result is a string.
                    result[item.Key] = item.Value.ToString();
                }
            }
            // Check for List<Dictionary<string, object>>
            else if (kvp.Value is IEnumerable<Dictionary<string, object>> nestedList)
            {
                // Only sequences whose elements are Dictionary<string, object> reach this branch,
                // and each element's index is appended to the parent key before recursing, giving
                // keys like "Items[0]-Qty"; other sequences fall through to ToString.
                int index = 0;
                foreach (var item in nestedList)
                {
                    foreach (var nestedItem in FlattenDictionary(item, formFields, key + $"[{index}]"))
                    {
                        result[nestedItem.Key] = nestedItem.Value.ToString();
                    }
                    index++;
                }
            }
            else
            {
                // Convert to string in case value is not already a string
                result[key] = kvp.Value.ToString();
            }
        }

        return result;
    }
}
