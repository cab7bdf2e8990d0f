using Microsoft.AspNetCore.Http;

namespace NORRIRA.Forms.Application.Services.Implementations;

/// <summary>
/// Stores uploaded files on the local disk and returns the full path written.
/// </summary>
public class FileStorageService : IFileStorageService
{
    public Task<string> SaveFile(IFormFile file, string parentDirectory, string? fileName)
    {
        return SaveFile(file, Path.Combine(parentDirectory, fileName ?? Path.GetFileName(file.FileName)));
    }

    public async Task<string> SaveFile(IFormFile file, string filePath)
    {
        var fullPath = Path.GetFullPath(filePath);
        Directory.CreateDirectory(Path.GetDirectoryName(fullPath)!);
        await using var stream = File.Create(fullPath);
        await file.CopyToAsync(stream);
        return fullPath;
    }
}
