// Stands in for the maker's result extensions (LANBERO.Http.Common.Extensions): GetResult() reads the body value.
using LANBERO.Http.Common.Contexts;

namespace LANBERO.Http.Common.Extensions
{
    public static class HttpResponseContextExtensions
    {
        public static T GetResult<T>(this HttpResponseContext<T> response) => response.ContextResult;
    }
}
