namespace NORRIRA.Forms.Web.Application.Common.MiddleWares
{
    using Microsoft.AspNetCore.Http;
    using System;
    using System.IO;
    using System.Threading.Tasks;
    using NORRIRA.Forms.Web.Application.Common.Services;

    public class FormDataImageMiddleware
    {
        private readonly RequestDelegate _next;
        private readonly IFormDataImageService _imageService;

        public FormDataImageMiddleware(RequestDelegate next, IFormDataImageService imageService)
        {
            _next = next;
            _imageService = imageService;
        }

        static readonly string[] suffixes = { ".png", ".jpg", ".jpeg" };
        static readonly string[] allowedPaths = ["data-images"];

        private bool IsImagePath(PathString path)
        {
            // Requires a .png, .jpg or .jpeg ending, compared case-insensitively.
            if (path == null || !path.HasValue) return false;

            return suffixes.Any(x => path.Value!.EndsWith(x, StringComparison.OrdinalIgnoreCase));
        }

        public async Task InvokeAsync(HttpContext context)
        {
            var path = context.Request.Path;

            // The path must also contain "/data-images/" somewhere, not only at its start.
            if (this.IsImagePath(path) && allowedPaths.Any(x => path.Value!.Contains($"/{x}/")))
            {

                // Only the last segment is passed on, so "/x/data-images/a/b.png" fetches "b.png".
                var fileName = Path.GetFileName(path.Value);

                // Fetch the image from the file name (extracted from the request or another source)
                if (!string.IsNullOrEmpty(fileName))
                {
                    var imageBytes = await _imageService.FetchImageAsync(fileName);
                    if (imageBytes != null)
                    {
                        // Set content type based on path extension
                        context.Response.ContentType = "image/" + Path.GetExtension(path).Replace(".","");
                        //"Thu, 01 Dec 2030 16:00:00 GMT" 
                        context.Response.Headers.TryAdd("Expires", DateTime.UtcNow.AddDays(10).ToString("ddd, dd MMM yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture) + " GMT");

                        // Serve the image
                        await context.Response.Body.WriteAsync(imageBytes, 0, imageBytes.Length);
                        return; // Don't call the next middleware since we've handled the request
                    }
                }

                // If the file isn't found, return 404
                context.Response.StatusCode = StatusCodes.Status404NotFound;
                await context.Response.WriteAsync("Image not found.");
                return;
            }

            // Pass the request to the next middleware if no matching condition is found
            if (!context.Response.HasStarted)
            {
                await _next(context);
            }
        }
    }
}
