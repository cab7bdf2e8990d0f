// Stands in for the maker's HTTP call result (returned by LANBERO.Http.IHttpClientService):
// the raw response plus the body read as the requested type.
namespace LANBERO.Http.Common.Contexts
{
    public class HttpResponseContext<T>
    {
        public HttpResponseContext(HttpResponseMessage httpResponse, T contextResult)
        {
            HttpResponse = httpResponse;
            ContextResult = contextResult;
        }

        public HttpResponseMessage HttpResponse { get; }
        public T ContextResult { get; }
        public bool IsSuccess => HttpResponse.IsSuccessStatusCode;
    }
}
