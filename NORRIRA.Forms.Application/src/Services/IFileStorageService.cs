/*
 * Declares saving an uploaded file under a directory with an optional name, or at an exact path.
 */
using Microsoft.AspNetCore.Http;

namespace NORRIRA.Forms.Application.Services;

public interface IFileStorageService
{
    Task<string> SaveFile(IFormFile file, string parentDirectory, string? fileName);
    Task<string> SaveFile(IFormFile file, string filePath);
}
