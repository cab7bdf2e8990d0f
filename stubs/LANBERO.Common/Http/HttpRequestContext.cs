// Stands in for the maker's HTTP request context (LANBERO.Http.Common.Contexts.HttpRequestContext):
// a fluent description of one call (relative URL, named client key, body model) for IHttpClientService.
namespace LANBERO.Http.Common.Contexts
{
    public class HttpRequestContext
    {
        /// <summary>A new context on every read, so concurrent callers never share one.</summary>
        public static HttpRequestContext Builder => new HttpRequestContext();

        public string Url { get; private set; }
        public string ClientKey { get; private set; }
        public object Model { get; private set; }

        public HttpRequestContext SetUrl(string url)
        {
            Url = url;
            return this;
        }

        public HttpRequestContext SetClientKey(string clientKey)
        {
            ClientKey = clientKey;
            return this;
        }

        public HttpRequestContext SetModel(object model)
        {
            Model = model;
            return this;
        }
    }
}
