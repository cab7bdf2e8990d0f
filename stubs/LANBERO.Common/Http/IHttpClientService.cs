// Stands in for the maker's HTTP client service (LANBERO.Http.IHttpClientService): JSON calls over named HttpClients.
using System.Text.Json.Serialization;
using LANBERO.Http.Common.Contexts;

namespace LANBERO.Http
{
    public interface IHttpClientService
    {
        void AddConverters(params JsonConverter[] converters);
        Task<HttpResponseContext<T>> GetAsync<T>(HttpRequestContext context);
        Task<HttpResponseContext<T>> PostAsync<T>(HttpRequestContext context);
        Task<HttpResponseContext<T>> PutAsync<T>(HttpRequestContext context);
    }
}
