// Stands in for the maker's autocomplete helper (LANBERO.UI.Services.Helpers.GenericAutoComplete): asks a list
// endpoint of the portal's API (client "PortalApi") for one page of matches to a term.
using LANBERO.Http;
using LANBERO.Http.Common.Contexts;
using LANBERO.Http.Common.Extensions;
using LANBERO.Shared.Models;

namespace LANBERO.UI.Services.Helpers
{
    public class GenericAutoComplete
    {
        private const int PageSize = 10;
        private readonly IHttpClientService _httpClientService;

        public GenericAutoComplete(IHttpClientService httpClientService)
        {
            _httpClientService = httpClientService;
        }

        public async Task<PaginatedList<T>> Search<T>(string relativeUrl, string? term, int page)
        {
            var response = await _httpClientService.GetAsync<PaginatedList<T>>(HttpRequestContext.Builder
                .SetUrl($"{relativeUrl}?Filter={Uri.EscapeDataString(term ?? string.Empty)}&Page={page}&PageSize={PageSize}")
                .SetClientKey("PortalApi"));
            return response.GetResult();
        }
    }
}
