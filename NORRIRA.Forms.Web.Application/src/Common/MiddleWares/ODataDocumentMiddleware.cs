/*
 * Describes the columns an OData route exposes for one form. ODataDocumentService resolves the
 * route name to a form by GUID, then returns an ODataDocument. Its Items are eleven fixed columns
 * followed by columns derived from the form's layout, each pairing a display Name with a Key path
 * built from item ids. Sections prefix their fields' names and keys, repeated sections and
 * multi-image fields are spread over numbered columns, and image columns carry a URL prefix. A
 * name that is not a form id gives an empty document.
 */
using MediatR;
using NORRIRA.Forms.Shared.Constants;
using NORRIRA.Forms.Application.UseCases.FormRecords.Queries;
using NORRIRA.Forms.Domain.Entities;
using NORRIRA.Forms.Web.Application.Common.Services.OData;

namespace NORRIRA.Forms.Web.Application.Common.MiddleWares
{
    public class ODataDocument
    {
        public IEnumerable<ODataDocumentItem> Items { get; set; } = new List<ODataDocumentItem>();
    }

    /// <summary>
    /// One column: Name is the header, Key is the path built from item ids, TypeName is the EDM
    /// type string, and Prefix holds the image URL base for image columns.
    /// </summary>
    public class ODataDocumentItem
    {
        public string Name { get; set; }
        /// <summary>
        /// The raw type has no public getter; readers see it only through TypeName, so "String"
        /// reads as "Edm.String".
        /// </summary>
        public string Type { private get; set; }
        public string TypeName => $"Edm.{Type}";
        public bool IsNullable { get; set; }
        public string Key { get; set; }
        public string Prefix { get; set; }
    }

    public class ODataDocumentService : IOdataDocumentService
    {   
        private ISender _sender;

        private readonly IConfiguration _configuration;
        public ODataDocumentService(ISender sender, IConfiguration configuration)
        {   
            _sender = sender;
            _configuration = configuration;
        }

        public async Task<ODataDocument> GetDocumentAsync(string routeName)
        {
            var routeForm = await GetRouteForm(routeName);
            // A route that names no form (AssetData, $metadata), or a form without its layout, has no columns.
            if (routeForm?.CurrentVersion?.Form == null) return new ODataDocument();
            var fields = routeForm.CurrentVersion.Form.GetFields();

            // The fixed columns come first, in this order, ahead of every form-derived column.
            var items = new List<ODataDocumentItem>() {
                new() { Type = nameof(String), IsNullable = true, Name = "NDT Number", Key = "NDTNumber"},
                new() { Type = nameof(String), IsNullable = true, Name = "Test Date", Key = "TestDate" },                    
                new() { Type = nameof(String), IsNullable = true, Name = "Engineer", Key = "Engineer" },
                new() { Type = nameof(String), IsNullable = true, Name = "SiteName", Key = "SiteName" },
                new() { Type = nameof(String), IsNullable = true, Name = "Site Code", Key = "SiteCode" },
                new() { Type = nameof(String), IsNullable = true, Name = "Eastings", Key = "Eastings" },
                new() { Type = nameof(String), IsNullable = true, Name = "Northings", Key = "Northings" },
                new() { Type = nameof(String), IsNullable = true, Name = "Latitude", Key = "Latitude" },
                new() { Type = nameof(String), IsNullable = true, Name = "Longitude", Key = "Longitude" },
                new() { Type = nameof(String), IsNullable = true, Name = "NDT ID", Key = "NDTID"},
                new() { Type = nameof(String), IsNullable = true, Name = "External Reference", Key = "ExternalReference"},
            };

            foreach (var item in fields)
            {                
                if (item is Section section)
                {
                    if (section.HasMultiple)
                    {
                        // A repeated section is laid out as four numbered copies. Example: section
                        // label "Pipe", id "s1", with field label "Depth", id "f1", gives Name
                        // "Pipe_1_Depth" and Key "s1[0].f1", up to "Pipe_4_Depth" and "s1[3].f1".
                        // Names use 1-based numbers, keys use 0-based indexes.
                        for (var i = 1; i < 5; i++)
                        {
                            foreach (var subItem in section.Fields)
                            {
                                items.AddRange(GetItems(subItem, $"{section.Label}_{i}_", $"{section.Id}[{i - 1}]."));
                            }
                        }
                    }
                    else
                    {
                        // A single section only prefixes, giving "Pipe_Depth" with Key "s1.f1".
                        foreach (var subItem in section.Fields)
                        {
                            items.AddRange(GetItems(subItem, $"{section.Label}_", $"{section.Id}."));
                        }
                    }
                    continue;
                }

                // Items outside sections take no prefix.
                items.AddRange(GetItems(item));
            }

            return new ODataDocument()
            {
                Items = items,
            };
        }

        /// <summary>
        /// Yields zero, one or several columns for one layout item. ImageField is tested before
        /// FormField, so an image field always takes the image branch, and an item that is neither
        /// yields nothing. Dots are stripped from the whole name, prefix included, so the label
        /// "No. 1" becomes "No 1".
        /// </summary>
        private IEnumerable<ODataDocumentItem> GetItems(ViewItem field, string namePrefix = null, string keyPrefix = null)
        {
            if(field is ImageField imageField)
            {
                // Construct fileUrl
                var baseUrl = $"https://forms.example{Constants.APIPreFix}/form-data-service/image?fileName=";                
                // A configured ImageUrlDomain replaces the default host; a blank or missing value
                // keeps the default.
                var imageDomain = _configuration["ImageUrlDomain"];                
                if (!string.IsNullOrWhiteSpace(imageDomain)) {
                    baseUrl = imageDomain + Constants.APIPreFix + "/form-data-service/image?fileName=";
                }

                // A multi-image field (more than one image allowed) stores a list of entries, each
                // holding its picture under "image": one column per picture, as for a repeated section.
                var columns = imageField.MaximumImages > 1
                    ? Enumerable.Range(1, imageField.MaximumImages.Value).Select(i => ($"{imageField.Label}_{i}", $"{field.Id}[{i - 1}].image.imageUrl"))
                    : [(imageField.Label, field.Id + ".imageUrl")];

                // MaximumImages is nullable; null or 1 compares false and gives one column.
                // Example: label "Photo", id "p1", MaximumImages 3 gives "Photo_1" to "Photo_3"
                // with keys "p1[0].image.imageUrl" to "p1[2].image.imageUrl"; otherwise the result
                // is "Photo" with "p1.imageUrl". Inside a single section the key becomes
                // "s1.p1.imageUrl".
                foreach (var (label, key) in columns)
                {
                    yield return new ODataDocumentItem
                    {
                        Type = nameof(String),
                        IsNullable = true,
                        Name = (namePrefix + label).Replace(".", ""),
                        Key = keyPrefix + key,
                        Prefix = baseUrl ?? ""
                    };
                }
            }
            else if (field is FormField formField)
            {
                yield return new ODataDocumentItem
                {
                    Type = nameof(String),
                    IsNullable = true,
                    Name = (namePrefix + formField.Label).Replace(".", ""),
                    Key = keyPrefix + field.Id,
                };
            }
        }

        /// <summary>
        /// A name that is not a GUID returns null without sending any query.
        /// </summary>
        private async Task<FormRecord> GetRouteForm(string id)
        {
            if (Guid.TryParse(id, out var guid))
            {
                return await _sender.Send(new GetFormById() { Id = guid });
            }

            return null;
        }
    }
}
