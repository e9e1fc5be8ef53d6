/*
 * Downloads files into the app data directory and deletes them from it by name, reporting any
 * exception to Sentry instead of throwing it to the caller.
 */
using Sentry;

namespace EvneTro.Services;

public sealed class FileDownloadService : IFileDownloadService
{
    private readonly HttpClient _client;
    private readonly IHub _sentry;

    public FileDownloadService(IHub sentry)
    {
        _sentry = sentry;
        _client = new HttpClient();
    }

    public async Task<string?> DownloadFileAsync(
        string url,
        string fileName,
        CancellationToken cancellationToken = default
    )
    {
        var path = Path.Combine(FileSystem.AppDataDirectory, fileName);
        try
        {
            // The whole response body is buffered in memory before the file is opened, and
            // FileMode.Create overwrites any file already at that path.
            var fileBytes = await _client.GetByteArrayAsync(url, cancellationToken);
            await using var fileStream = new FileStream(path, FileMode.Create);
            await fileStream.WriteAsync(fileBytes, cancellationToken);
        }
        catch (Exception ex)
        {
            _sentry.CaptureException(ex);
            // Cancellation is caught here too, so a cancelled download also returns null rather
            // than throwing.
            return null;
        }
        return path;
    }

    public void DeleteFile(string fileName)
    {
        try
        {
            var path = Path.Combine(FileSystem.AppDataDirectory, fileName);
            // Deleting a file that is absent is a no-op; any other error is only reported to
            // Sentry.
            if (File.Exists(path))
            {
                File.Delete(path);
            }
        }
        catch (Exception ex)
        {
            _sentry.CaptureException(ex);
        }
    }
}
