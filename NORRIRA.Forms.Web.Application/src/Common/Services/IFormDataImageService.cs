/*
 * Contract for loading form image bytes by file name and reporting a path's content type.
 */
namespace NORRIRA.Forms.Web.Application.Common.Services
{
    public interface IFormDataImageService
    {
        Task<byte[]> FetchImageAsync(string fileName);
        string GetContentType(string path);
    }
}
