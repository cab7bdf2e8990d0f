/*
 * Exposes the app's private data directory as the file system path, and a local.db database path
 * inside it.
 */
using Microsoft.Maui.Storage;
using NORRIRA.Forms.Mobile.Application.Common;

namespace NORRIRA.Forms.Mobile.Infrastructure.Common;

public class FileService : IFileSystemProvider
{
		public static string GetDatabasePath => Path.Combine(FileSystem.AppDataDirectory, "local.db");
    public string FileSystemPath => FileSystem.AppDataDirectory;
}
