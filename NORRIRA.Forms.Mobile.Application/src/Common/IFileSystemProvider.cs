namespace NORRIRA.Forms.Mobile.Application.Common
{
    /// <summary>
    /// Root folder of the files the app keeps (photos are stored relative to it).
    /// </summary>
    public interface IFileSystemProvider
    {
        string FileSystemPath { get; }
    }
}
