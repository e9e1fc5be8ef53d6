/*
 * Downloads journal templates and journal entries from the journal client and upserts them into
 * the local database, using a fresh unit of work for each download. Both methods share one
 * semaphore, so at most one download of either kind runs at a time, and a call made while another
 * is running returns false at once. Entry downloads are incremental: they request only entries
 * updated after a stored timestamp and advance that timestamp after saving. Failures are sent to
 * Sentry and reported as false rather than thrown.
 */
using System.Diagnostics;
using AutoMapper;
using IxtaTra.Client.Clients;
using IxtaTra.Client.Requests.Journal;
using EvneTro.Data;
using EvneTro.Data.Journal;
using EvneTro.Extensions;
using EvneTro.Services;
using Microsoft.EntityFrameworkCore;
using Sentry;

namespace Cr.Mobile.Clinical.Services;

public class DownloadService(
    IUnitOfWorkFactory<CareDbContext> unitOfWorkFactory,
    IJournalClient journalClient,
    ILocalStorage localStorage,
    TimeProvider timeProvider,
    IHub sentryHub,
    IMapper mapper
) : IDownloadService, IDisposable
{
    /// <summary>
    /// Taken with a zero timeout, so callers never wait for it; it is shared by both download
    /// methods.
    /// </summary>
    private readonly SemaphoreSlim _lock = new(1, 1);

    public async Task<bool> DownloadJournalTemplatesAsync(CancellationToken cancellationToken = default)
    {
        if (await _lock.WaitAsync(0, cancellationToken) == false)
        {
            // Download already in progress
            return false;
        }

        try
        {
            var stopwatch = Stopwatch.StartNew();

            var templates = (await journalClient.GetJournalTemplatesAsync(cancellationToken)).JournalTemplates;

            await using var uow = unitOfWorkFactory.Create();

            // Upsert: FindAsync looks up the key among tracked entities and then in the database;
            // new rows are added, and existing ones get every value copied from the mapped model.
            var entityModels = mapper.Map<IEnumerable<JournalTemplateEntity>>(templates).ToArray();
            foreach (var model in entityModels)
            {
                var existing = await uow.Database.FindAsync<JournalTemplateEntity>([model.Id], cancellationToken);
                if (existing == null)
                {
                    uow.Database.Add(model);
                    continue;
                }

                uow.Database.Entry(existing).CurrentValues.SetValues(model);
                // Marking the entry Modified flags all of its properties, so each existing row is
                // written and counted by SaveChangesAsync even when nothing changed.
                uow.Database.Entry(existing).State = EntityState.Modified;
            }

            var updated = await uow.Database.SaveChangesAsync(cancellationToken);

            sentryHub.Logger.LogInfo(
                "Updated {numTemplates} JournalTemplates in {elapsedMs}ms",
                updated, stopwatch.ElapsedMilliseconds);

            return true;
        }
        catch (Exception ex)
        {
            // A failed download is reported and retried at the next login.
            sentryHub.CaptureException(ex);
            return false;
        }
        finally
        {
            _lock.Release();
        }
    }

    public async Task<bool> DownloadJournalEntriesAsync(CancellationToken cancellationToken = default)
    {
        if (await _lock.WaitAsync(0, cancellationToken) == false)
        {
            // Download already in progress
            return false;
        }

        try
        {
            var stopwatch = Stopwatch.StartNew();
            var lastUpdatedTime = await localStorage.GetLastUpdatedTime(cancellationToken);
            // Taken before the request, so entries changed on the server while this download runs
            // fall after the stored time and are fetched again next time.
            var downloadStarted = timeProvider.GetUtcNow().DateTime;

            var entries = (await journalClient.GetJournalEntriesByOwnerIdAsync(
                new JournalEntryGetRequest { UpdatedAtAfter = lastUpdatedTime }, cancellationToken)).JournalEntries;

            await using var uow = unitOfWorkFactory.Create();

            var entityModels = mapper.Map<IEnumerable<JournalEntryEntity>>(entries).ToArray();
            foreach (var model in entityModels)
            {
                var existing = await uow.Database.FindAsync<JournalEntryEntity>([model.Id], cancellationToken);
                if (existing == null)
                {
                    uow.Database.Add(model);
                    continue;
                }

                uow.Database.Entry(existing).CurrentValues.SetValues(model);
                uow.Database.Entry(existing).State = EntityState.Modified;
            }

            var updatedCount = await uow.Database.SaveChangesAsync(cancellationToken);

            // Stored only after a successful save; if anything above throws, the old time stays
            // and the same range is requested again.
            await localStorage.SetLastUpdatedTime(downloadStarted, cancellationToken);

            sentryHub.Logger.LogInfo(
                "Updated {numEntries} JournalEntries in {elapsedMs}ms",
                updatedCount, stopwatch.ElapsedMilliseconds);

            return true;
        }
        catch (Exception ex)
        {
            // A failed download is reported and retried at the next login.
            sentryHub.CaptureException(ex);
            return false;
        }
        finally
        {
            _lock.Release();
        }
    }

    public void Dispose()
    {
        _lock.Dispose();
        GC.SuppressFinalize(this);
    }
}
