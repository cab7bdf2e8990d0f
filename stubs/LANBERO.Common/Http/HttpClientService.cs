// Stands in for the maker's HTTP client service implementation (LANBERO.Http): sends each call through the
// IHttpClientFactory client named by the context's client key (relative URL against its base address),
// writes the model as System.Text.Json (web defaults + added converters; an HttpContent model goes as is)
// and reads the body into T when the answer is a success. It never throws on a non-success status.
using System.Net.Http.Json;
using System.Text.Json;
using System.Text.Json.Serialization;
using LANBERO.Http.Common.Contexts;

namespace LANBERO.Http
{
    public class HttpClientService : IHttpClientService
    {
        private readonly IHttpClientFactory _httpClientFactory;
        private readonly List<JsonConverter> _converters = new();
        // Built once and reused (STJ caches type metadata per options instance); dropped when a converter is added.
        private JsonSerializerOptions _options;

        public HttpClientService(IHttpClientFactory httpClientFactory)
        {
            _httpClientFactory = httpClientFactory;
        }

        public void AddConverters(params JsonConverter[] converters)
        {
            lock (_converters)
            {
                foreach (var converter in converters)
                {
                    if (!_converters.Any(c => c.GetType() == converter.GetType()))
                    {
                        _converters.Add(converter);
                        _options = null;
                    }
                }
            }
        }

        public Task<HttpResponseContext<T>> GetAsync<T>(HttpRequestContext context) => SendAsync<T>(HttpMethod.Get, context);

        public Task<HttpResponseContext<T>> PostAsync<T>(HttpRequestContext context) => SendAsync<T>(HttpMethod.Post, context);

        public Task<HttpResponseContext<T>> PutAsync<T>(HttpRequestContext context) => SendAsync<T>(HttpMethod.Put, context);

        private JsonSerializerOptions GetOptions()
        {
            lock (_converters)
            {
                if (_options != null)
                {
                    return _options;
                }
                var options = new JsonSerializerOptions(JsonSerializerDefaults.Web);
                foreach (var converter in _converters)
                {
                    options.Converters.Add(converter);
                }
                return _options = options;
            }
        }

        private async Task<HttpResponseContext<T>> SendAsync<T>(HttpMethod method, HttpRequestContext context)
        {
            var options = GetOptions();
            var client = _httpClientFactory.CreateClient(context.ClientKey ?? string.Empty);
            using var request = new HttpRequestMessage(method, context.Url);

            if (context.Model is HttpContent content)
            {
                request.Content = content;
            }
            else if (context.Model != null)
            {
                request.Content = JsonContent.Create(context.Model, context.Model.GetType(), options: options);
            }

            var response = await client.SendAsync(request);
            await response.Content.LoadIntoBufferAsync();

            T result = default;
            if (response.IsSuccessStatusCode)
            {
                if (typeof(T) == typeof(byte[]))
                {
                    result = (T)(object)await response.Content.ReadAsByteArrayAsync();
                }
                else
                {
                    var body = await response.Content.ReadAsStringAsync();
                    if (!string.IsNullOrWhiteSpace(body))
                    {
                        result = JsonSerializer.Deserialize<T>(body, options);
                    }
                }
            }

            return new HttpResponseContext<T>(response, result);
        }
    }
}
