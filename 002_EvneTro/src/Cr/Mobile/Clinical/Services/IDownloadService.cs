namespace Cr.Mobile.Clinical.Services;

/// <summary>
/// Each download returns false when it did not complete, including when another download is
/// already running.
/// </summary>
public interface IDownloadService
{
    Task<bool> DownloadJournalTemplatesAsync(CancellationToken cancellationToken = default);

    Task<bool> DownloadJournalEntriesAsync(CancellationToken cancellationToken = default);
}
