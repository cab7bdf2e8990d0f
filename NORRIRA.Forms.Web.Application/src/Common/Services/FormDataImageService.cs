/*
 * Reads image bytes from the configured image directory, returning the configured placeholder
 * image when the named file is absent. GetContentType separately maps file extensions to image
 * MIME types.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.StaticFiles;
using Microsoft.Extensions.Configuration;
using System.Threading.Tasks;

namespace NORRIRA.Forms.Web.Application.Common.Services;

public class FormDataImageService : IFormDataImageService
{
    private readonly string imagePath;
    private readonly string noImagePath;

    public FormDataImageService(IConfiguration configuration, Microsoft.AspNetCore.Hosting.IWebHostEnvironment environment)
    {
        imagePath = configuration["NorriraForm:ImageDirectoryPath"];
        // A relative placeholder path is read from the API's content root, whatever the working directory.
        noImagePath = Path.Combine(environment.ContentRootPath, configuration["NorriraForm:NoImagePath"]);

    }
    public async Task<byte[]> FetchImageAsync(string fileName)
    {
        // Fetch image from the image directory, falling back to the placeholder image
        var filePath = Path.Combine(imagePath, fileName);
        if (File.Exists(filePath))
        {
            return await File.ReadAllBytesAsync(filePath);
        }

        // If the placeholder file is missing too, ReadAllBytesAsync throws FileNotFoundException.
        return await File.ReadAllBytesAsync(noImagePath);
    }

    public string GetContentType(string path)
    {
        // Lower-casing makes ".JPG" map to "image/jpeg"; unknown or missing extensions get
        // "application/octet-stream".
        var extension = Path.GetExtension(path).ToLowerInvariant();
        return extension switch
        {
            ".jpg" or ".jpeg" => "image/jpeg",
            ".png" => "image/png",
            ".gif" => "image/gif",
            ".bmp" => "image/bmp",
            ".webp" => "image/webp",
            _ => "application/octet-stream"
        };
    }
}
