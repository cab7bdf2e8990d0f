/*
 * Answers OData $metadata requests itself with a hand-built EDMX document, so the request does not
 * go down the rest of the pipeline. Any path ending in /$metadata is handled here. When the path
 * is /api/v1/odata/{route}/$metadata and the route segment resolves to a form through
 * ODataRouteService, the form's fields become extra properties of the single open entity type.
 * Otherwise the document carries only the key property. Generatev2 wraps whatever property
 * elements it receives in a fixed schema and container. Other requests go to the next middleware
 * untouched.
 */
using System.Xml.Linq;
using NORRIRA.Forms.Domain.Entities;
using NORRIRA.Forms.Web.Application.Common.Services.OData;

namespace NORRIRA.Forms.Web.Application.Common.MiddleWares
{

    public class CustomMetadataMiddleware
    {
        private readonly RequestDelegate _next;
        
        public CustomMetadataMiddleware(RequestDelegate next)
        {
            _next = next;            
        }      
        
        /// <summary>
        /// Gives the EDM type name for a field's property; every field is given "Edm.String",
        /// whatever its kind.
        /// </summary>
        private string GetDataType(FormField formField)
        {
            var dataType = nameof(String);

            return $"Edm.{dataType}";
        }

        /// <summary>
        /// ODataRouteService is a method parameter rather than a constructor argument because
        /// ASP.NET Core builds middleware once, and method parameters are how a per-request
        /// (scoped) service reaches it.
        /// </summary>
        public async Task InvokeAsync(HttpContext context, ODataRouteService routeService)
        {            
            // Check if the request is for the metadata endpoint
            if (context.Request.Path.Value?.EndsWith("/$metadata", StringComparison.OrdinalIgnoreCase) ?? false)
            {
                // Set the response content type to XML
                context.Response.ContentType = "application/xml";

                // Example: "/api/v1/odata/{guid}/$metadata" splits into "api", "v1", "odata",
                // "{guid}" and "$metadata". These first three segments are compared
                // case-sensitively, unlike the case-insensitive $metadata suffix test.
                var nodePath = context.Request.Path.Value?.Split('/', StringSplitOptions.RemoveEmptyEntries);
                if (nodePath?.Length >= 3 && nodePath[0] == "api" && nodePath[1] == "v1" && nodePath[2] == "odata")
                {                    
                    var routeName = "";
                    var nodes = nodePath.Skip(3).ToArray();
                    if (nodes.Any())
                    {
                        // For "/api/v1/odata/$metadata" the only remaining node is "$metadata", so
                        // that becomes the route name. It does not parse as a GUID, the lookup
                        // gives null, and the keyless fallback document is written.
                        routeName = nodes.FirstOrDefault();
                        var routeForm = await routeService.GetRouteForm(routeName);

                        if (routeForm?.CurrentVersion?.Form != null)
                        {
                            var elements = new List<XElement>();
                            XNamespace nsEdm = "http://docs.oasis-open.org/odata/ns/edm";
                            foreach (var field in routeForm.CurrentVersion.Form.GetFields().ToList())
                            {
                                // Only FormField items become properties, named by their label (a
                                // null label gives ""). A later field whose label was already
                                // added is skipped, so two fields labelled "Depth" give one
                                // property.
                                if (field is FormField formField && !elements.Exists(x => x.Attribute("Name")?.Value == $"{formField.Label ?? ""}"))
                                {
                                    elements.Add(new XElement(nsEdm + "Property",
                                        new XAttribute("Name", $"{formField.Label ?? ""}"),
                                        new XAttribute("Type", GetDataType(formField)),
                                        new XAttribute("Nullable", "true")));
                                }
                            }

                            // The spread turns the list into the params array; returning
                            // afterwards keeps the next middleware from running on a response that
                            // is already written.
                            await context.Response.WriteAsync(Generatev2([.. elements]));
                            return;
                        }
                    }
                }

                // A path that names no form (the odata root, an unknown route) or a form without its
                // layout gets the document without form properties.
                await context.Response.WriteAsync(Generatev2([]));
                return;
            }
            
            // Call the next middleware if not the metadata endpoint
            await _next(context);
        }

        /// <summary>
        /// Builds an EDMX 4.0 document with two schemas. The first declares the open entity type
        /// DynamicEntity, keyed on a non-nullable string Id and followed by the supplied
        /// properties. The second, named Default, holds the container with the AssetData entity set
        /// of that type. OpenType allows entries to carry properties not declared here.
        /// </summary>
        private string Generatev2(params XElement[] elements)
        {            
            XNamespace edmxNamespace = "http://docs.oasis-open.org/odata/ns/edmx";
            XNamespace edmNamespace = "http://docs.oasis-open.org/odata/ns/edm";           
            var schemaMain = new XElement(edmNamespace + "Schema",
                new XAttribute("Namespace", $"NORRIRA.Forms.Interface.Adapter.Models.DataView"),
                new XElement(edmNamespace + "EntityType",
                    new XAttribute("Name", $"DynamicEntity"),
                    new XAttribute("OpenType", "true"),
                    new XElement(edmNamespace + "Key",
                        new XElement(edmNamespace + "PropertyRef",
                            new XAttribute("Name", "Id")
                        )
                    ),
                    new XElement(edmNamespace + "Property",
                        new XAttribute("Name", "Id"),
                        new XAttribute("Type", $"Edm.{nameof(System.String)}"),
                        new XAttribute("Nullable", "false")),
                        elements)
                );

            var schemaContainer = new XElement(edmNamespace + "Schema",
            new XAttribute("Namespace", $"Default"),
            new XElement(edmNamespace + "EntityContainer",
                new XAttribute("Name", $"Container"),
                    new XElement(edmNamespace + "EntitySet",
                        new XAttribute("Name", $"AssetData"),
                        new XAttribute("EntityType", $"NORRIRA.Forms.Interface.Adapter.Models.DataView.DynamicEntity")))
            );

            // Create the edmx:DataServices element
            var dataServices = new XElement(edmxNamespace + "DataServices",
                schemaMain,
                schemaContainer
            );

            // Create the edmx:Edmx element
            var edmx = new XElement(edmxNamespace + "Edmx",
                new XAttribute(XNamespace.Xmlns + "edmx", edmxNamespace),
                new XAttribute("Version", "4.0"),
                dataServices
            );

            // Create the XDocument
            var document = new XDocument(
                new XDeclaration("1.0", "utf-8", "yes"),
                edmx);

            return document.ToString();
        }
    }
}
