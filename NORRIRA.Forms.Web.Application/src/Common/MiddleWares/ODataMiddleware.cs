/*
 * Intercepts requests under /api/v1/odata/{route} and loads that route's document through
 * IOdataDocumentService. A $metadata request is answered directly with generated EDMX XML. Any
 * other request under the prefix is passed on with the route name and the document items stored in
 * HttpContext.Items, and other paths go straight to the next middleware. ODataResponse pairs a
 * payload with its @odata.context value for JSON output. The metadata declares one open
 * DynamicEntity type with a string Id key plus one property per distinct item name.
 */
using System.Text.Json.Serialization;
using System.Xml.Linq;
using NORRIRA.Forms.Web.Application;
using NORRIRA.Forms.Web.Application.Common.Services.OData;

namespace NORRIRA.Forms.Web.Application.Common.MiddleWares
{
    public class ODataResponse<T>
    {
        [JsonPropertyName("@odata.context")]
        public string? ODataContext { get; set; }

        public T? Value { get; set; }
    }

    public class ODataMiddleware(RequestDelegate next, EdmModelProvider edmModelProvider)
    {
        private readonly RequestDelegate _next = next;
        private readonly ODataRouteService _routeService;
        private readonly EdmModelProvider _edmModelProvider = edmModelProvider;

        public async Task Invoke(HttpContext context, IOdataDocumentService documentService)
        {
            // Empty segments are dropped, so /api//v1/odata/x still matches and a trailing slash
            // adds no segment.
            var pathSegments = context.Request.Path.Value?.Split('/', StringSplitOptions.RemoveEmptyEntries);

            if (pathSegments != null && pathSegments.Length >= 3 &&
                pathSegments[0] == "api" && pathSegments[1] == "v1" && pathSegments[2] == "odata")
            {
                // The fourth segment names the route; for example, /api/v1/odata/assets/$metadata
                // gives routeName "assets".
                var routeName = pathSegments.Skip(3).FirstOrDefault();

                if (string.IsNullOrEmpty(routeName))
                {
                    context.Response.StatusCode = StatusCodes.Status404NotFound;
                    await context.Response.WriteAsync("Route not found.");
                    return;
                }

                // The document is loaded before the $metadata check because both branches use it.
                var routeDocument = await documentService.GetDocumentAsync(routeName);

                context.Items["DynamicRoute"] = routeName;
                if (context.Request.Path.Value.EndsWith("/$metadata", StringComparison.OrdinalIgnoreCase))
                {
                    context.Response.ContentType = "application/xml";
                    // Stored in Items beside the route name; the XML written below is built from
                    // the document, not from this model.
                    context.Items["DynamicEdmModel"] = _edmModelProvider.GetOrCreateModel(routeName);
                    await context.Response.WriteAsync(GetDocumentXml(routeDocument));
                    return;
                }
                // Only the non-metadata path stores the items, and the next middleware receives
                // them together with the route name.
                context.Items["RouteDocumentItems"] = routeDocument.Items;
                await _next(context);
                return;
            }

            await _next(context);
        }

        private string GetDocumentXml(ODataDocument document)
        {
            var properties = new List<XElement>();

            XNamespace edm = "http://docs.oasis-open.org/odata/ns/edm";
            foreach (var item in document.Items)
            {
                // When items share a name, with null counted as empty, only the first produces a
                // Property element; for example, items A, A, B give two properties.
                if (!properties.Exists(x => x.Attribute("Name")?.Value == (item.Name ?? "")))
                {
                    properties.Add(new XElement(edm + "Property",
                       new XAttribute("Name", item.Name ?? ""),
                       new XAttribute("Type", item.TypeName),
                       new XAttribute("Nullable", item.IsNullable.ToString().ToLower())
                   ));
                }
            }

            return GenerateXML(properties.ToArray());
        }

        private string GenerateXML(params XElement[] elements)
        {
            XNamespace edmx = "http://docs.oasis-open.org/odata/ns/edmx";
            XNamespace edm = "http://docs.oasis-open.org/odata/ns/edm";

            var entitySchema = new XElement(edm + "Schema",
                new XAttribute("Namespace", "NORRIRA.Forms.Interface.Adapter.Models.DataView"),
                new XElement(edm + "EntityType",
                    new XAttribute("Name", "DynamicEntity"),
                    new XAttribute("OpenType", "true"),
                    new XElement(edm + "Key",
                        new XElement(edm + "PropertyRef",
                            new XAttribute("Name", "Id")
                        )
                    ),
                    new XElement(edm + "Property",
                        new XAttribute("Name", "Id"),
                        new XAttribute("Type", "Edm.String"),
                        new XAttribute("Nullable", "false")
                    ),
                    elements
                )
            );

            var containerSchema = new XElement(edm + "Schema",
                new XAttribute("Namespace", "Default"),
                new XElement(edm + "EntityContainer",
                    new XAttribute("Name", "Container"),
                    new XElement(edm + "EntitySet",
                        new XAttribute("Name", "AssetData"),
                        new XAttribute("EntityType", "NORRIRA.Forms.Interface.Adapter.Models.DataView.DynamicEntity")
                    )
                )
            );

            var edmxElement = new XElement(edmx + "Edmx",
                new XAttribute(XNamespace.Xmlns + "edmx", edmx),
                new XAttribute("Version", "4.0"),
                new XElement(edmx + "DataServices",
                    entitySchema,
                    containerSchema
                )
            );

            XDocument xmlDocument = new XDocument(new XDeclaration("1.0", "utf-8", "yes"), edmxElement);
            // XDocument.ToString omits the XML declaration, so the returned text starts at the
            // Edmx element.
            return xmlDocument.ToString();
        }
    }
}
