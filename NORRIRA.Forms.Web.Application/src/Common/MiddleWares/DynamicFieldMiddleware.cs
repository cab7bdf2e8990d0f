/*
 * Passes every request straight on to the next middleware and returns when it completes, changing
 * nothing.
 */
namespace NORRIRA.Forms.Web.Application.Common.MiddleWares
{
    public class DynamicFieldMiddleware
    {
        private readonly RequestDelegate _next;

        public DynamicFieldMiddleware(RequestDelegate next)
        {
            _next = next;
        }

        public async Task InvokeAsync(HttpContext context)
        {
            await _next(context);
        }
    }
}
