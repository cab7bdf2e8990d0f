// Stands in for the maker's per-client settings (LANBERO.Http.Common.Models.ApiHttpClientConfig) read by the mobile's header handler.
namespace LANBERO.Http.Common.Models
{
    public class ApiHttpClientConfig
    {
        public bool InsertJwtToken { get; set; }
        public string ApiKey { get; set; }
        public string ApiKeyHeader { get; set; }
    }
}
