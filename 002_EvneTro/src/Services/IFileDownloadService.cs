/*
 * Downloads a URL to a named file, returning a string, and deletes files by name.
 */
namespace EvneTro.Services
{
    public interface IFileDownloadService
    {
        Task<string> DownloadFileAsync(string url, string fileName, CancellationToken cancellationToken = default);

        void DeleteFile(string fileName);
    }
}
