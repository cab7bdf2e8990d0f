/*
 * Rewrites the Swagger request body of one operation so the docs show a multipart form with a
 * required JSON string field and an optional array of binary files. Swashbuckle calls Apply once
 * for each operation. The method exits unless the route's controller and action values match the
 * target and multipart/form-data is a supported request format. When both hold, it replaces
 * whatever body schema Swashbuckle had inferred.
 */
using Microsoft.OpenApi.Any;
using NORRIRA.Forms.Web.Application.Controllers;
using Microsoft.OpenApi.Models;
using Swashbuckle.AspNetCore.SwaggerGen;

namespace NORRIRA.Forms.Web.Application.Common.Swagger;

public class JsonAndFileUploadOperationFilter : IOperationFilter
{
    public void Apply(OpenApiOperation operation, OperationFilterContext context)
    {
        var actionDescriptor = context.ApiDescription.ActionDescriptor;
        // Route values hold the controller name without its suffix, so the check strips
        // "Controller" from FormDataController before comparing, giving "FormData".
        var controllerName = actionDescriptor.RouteValues["controller"];
        // Compared with "Create" by exact, case-sensitive string equality, so only that one
        // action's documentation is rewritten.
        var actionName = actionDescriptor.RouteValues["action"];
        
        // Check if this is our target combined endpoint
        if (controllerName != nameof(FormDataController).Replace("Controller", string.Empty) || actionName != "Create") return;
        
        // Check if endpoint consumes multipart/form-data
        if (!context.ApiDescription.SupportedRequestFormats.Any(x => x.MediaType == "multipart/form-data")) return;
        
        // Get the UploadRequest schema
        context.SchemaRepository.Schemas.Values.FirstOrDefault(schema => schema.Reference?.Id == "UploadRequest");

        // Replace the request body with our JSON string + file upload
        operation.RequestBody = new OpenApiRequestBody
        {
            Content = new Dictionary<string, OpenApiMediaType>
            {
                ["multipart/form-data"] = new OpenApiMediaType
                {
                    Schema = new OpenApiSchema
                    {
                        Type = "object",
                        Properties = new Dictionary<string, OpenApiSchema>
                        {
                            ["FormData"] = new OpenApiSchema
                            {
                                Type = "string",
                                Description = "Form data json string",
                                Example = new OpenApiString("{  }"),
                            },
                            ["Files"] = new OpenApiSchema
                            {
                                Type = "array",
                                Items = new OpenApiSchema { Type = "string", Format = "binary" },
                                Description = "Files to upload"
                            }
                        },
                        Required = new HashSet<string> { "FormData" }
                    }
                }
            }
        };

    }
}
