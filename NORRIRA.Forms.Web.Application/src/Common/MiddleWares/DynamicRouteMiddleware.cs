/*
 * Gatekeeps every request under /api/v1/odata: the segment after "odata" must name a known route,
 * or the request ends with 404 "Route not found.". A name already held in the shared RouteMemory
 * is accepted at once; any other name is resolved as a form id through ODataRouteService. Accepted
 * requests get the route name and the EDM model from EdmModelProvider in HttpContext.Items under
 * "DynamicRoute" and "DynamicEdmModel". Form-resolved requests also get the form's fields under
 * "RouteFields", for later middleware or handlers to read. Paths outside that prefix pass straight
 * through.
 */
using NORRIRA.Forms.Domain.Entities;
using NORRIRA.Forms.Web.Application.Common.Services.OData;

namespace NORRIRA.Forms.Web.Application.Common.MiddleWares
{
    public class DynamicRouteMiddleware
    {
        private readonly RequestDelegate _next;
        private readonly RouteMemory _routeMemory;
        private readonly EdmModelProvider _edmModelProvider;

        /// <summary>
        /// RouteMemory and EdmModelProvider come through the constructor and are shared by all
        /// requests, while ODataRouteService is taken per call in InvokeAsync.
        /// </summary>
        public DynamicRouteMiddleware(RequestDelegate next, RouteMemory routeMemory, EdmModelProvider edmModelProvider)
        {
            _next = next;
            _routeMemory = routeMemory;
            _edmModelProvider = edmModelProvider;
        }

        public async Task InvokeAsync(HttpContext context, ODataRouteService routeService)
        {
            // Extract the dynamic route from the request path
            // Example: /api/v1/odata/{routeName}/$metadata
            var nodePath = context.Request.Path.Value?.Split('/', StringSplitOptions.RemoveEmptyEntries);
            if (nodePath?.Length >= 3 && nodePath[0] == "api" && nodePath[1] == "v1" && nodePath[2] == "odata")
            {
                // Get the route name from the request
                var routeName = nodePath.Skip(3).FirstOrDefault();                
                // For "/api/v1/odata" there is no fourth segment, so routeName is null and the
                // request falls to the 404 below.
                if (routeName != null)
                {
                    // A route found in memory skips the form lookup and sets no "RouteFields".
                    if (_routeMemory.RouteExists(routeName))
                    {
                        context.Items["DynamicRoute"] = routeName;
                        context.Items["DynamicEdmModel"] = _edmModelProvider.GetOrCreateModel(routeName);

                        await _next(context); // Proceed to the next middleware
                        return;
                    }
                    else {
                        // Only a name that parses as a GUID can resolve here; names such as
                        // "AssetData" or "$metadata" give null and reach the 404 unless they are
                        // already in RouteMemory.
                        var routeForm = await routeService.GetRouteForm(routeName);
                        if (routeForm != null)
                        {
                            context.Items["DynamicRoute"] = routeName;
                            context.Items["DynamicEdmModel"] = _edmModelProvider.GetOrCreateModel(routeName);

                            var items = routeForm.CurrentVersion.Form.GetFields();
                            var formFields = new List<FormField>();
                            // Flattens one level: top-level FormField items are kept, and each
                            // section contributes its FormField children. Other items, and section
                            // children that are not FormField, are left out.
                            foreach (var item in items)
                            {
                                if (item is FormField formField)
                                {
                                    formFields.Add(formField);
                                    continue;
                                }

                                if (item is Section section)
                                {
                                    foreach (var subItem in section.Fields)
                                    {
                                        if (subItem is FormField subFormField)
                                        {
                                            formFields.Add(subFormField);
                                        }
                                    }
                                    continue;
                                }
                            }

                            context.Items["RouteFields"] = formFields;
                            await _next(context); // Proceed to the next middleware
                            return;                            
                        }                       
                    }
                }

                // Return a 404 response if the route is not found or invalid
                context.Response.StatusCode = StatusCodes.Status404NotFound;
                await context.Response.WriteAsync("Route not found.");
                return;
            }

            // Pass other requests to the next middleware
            await _next(context);
        }

    }
}
