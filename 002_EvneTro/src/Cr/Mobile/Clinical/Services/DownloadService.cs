using System.Diagnostics;
using AutoMapper;
using IxtaTra.Client;
using EvneTro.Data;
using EvneTro.Extensions;
using EvneTro.Services;
using Microsoft.EntityFrameworkCore;
using Sentry;

namespace Cr.Mobile.Clinical.Services;

public class DownloadService(
    IUnitOfWorkFactory<CareDbContext> unitOfWorkFactory,
    IJournalService journalService,
    ILocalStorage localStorage,
    TimeProvider timeProvider,
    IHub sentryHub,
    IMapper mapper
) : IDownloadService, IDisposable
{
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
            var lastUpdatedTime = (await localStorage.GetLastUpdatedTime(cancellationToken)) ?? DateTime.MinValue;
            var downloadStarted = timeProvider.GetUtcNow().DateTime;

            var templates = await journalService.FetchNewOrUpdatedJournalTemplatesAsync(lastUpdatedTime, cancellationToken);

            await using var uow = unitOfWorkFactory.Create();

            var entityModels = mapper.Map<IEnumerable<Data.Model.JournalTemplate>>(templates).ToArray();
            foreach (var model in entityModels)
            {
                var existing = await uow.Database.FindAsync<Data.Model.JournalTemplate>([model.Id], cancellationToken);
                if (existing == null)
                {
                    uow.Database.Attach(model);
                    continue;
                }

                uow.Database.Entry(existing).CurrentValues.SetValues(model);
                uow.Database.Entry(existing).State = EntityState.Modified;
            }

            var updated = await uow.Database.SaveChangesAsync(cancellationToken);

            await localStorage.SetLastUpdatedTime(downloadStarted, cancellationToken);

            sentryHub.Logger().LogInformation(
                "Updated {numTemplates} JournalTemplates in {elapsedMs}ms",
                updated, stopwatch.ElapsedMilliseconds);

            return true;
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
            var lastUpdatedTime = (await localStorage.GetLastUpdatedTime(cancellationToken)) ?? DateTime.MinValue;
            var downloadStarted = timeProvider.GetUtcNow().DateTime;

            var entries = await journalService.FetchNewOrUpdatedJournalEntriesAsync(lastUpdatedTime, cancellationToken);

            await using var uow = unitOfWorkFactory.Create();

            var entityModels = mapper.Map<IEnumerable<Data.Model.JournalEntry>>(entries.ToArray()).ToArray();
            foreach (var model in entityModels)
            {
                // For some reason, the daily stats are sometimes null. Ideally these should be coming back with a server
                // generated status so that we don't need to keep making this adjustment here.
                if (model.DeletedAt == null && (model.DailyStats == null || model.DailyStats.Count == 0))
                {
                    model.DailyStats = [new Data.Model.JournalTaskStats { IsMissing = true }];
                }

                var existing = await uow.Database.FindAsync<Data.Model.JournalEntry>([model.Id], cancellationToken);
                if (existing == null)
                {
                    uow.Database.Attach(model);
                    continue;
                }

                uow.Database.Entry(existing).CurrentValues.SetValues(model);
                uow.Database.Entry(existing).State = EntityState.Modified;

                UpdateOwnedValue(uow.Database, existing.DailyStats, model.DailyStats);
                UpdateOwnedValue(uow.Database, existing.Prompt, model.Prompt);
                UpdateOwnedValue(uow.Database, existing.PromptResponse, model.PromptResponse);
                UpdateOwnedValue(uow.Database, existing.Response, model.Response);
            }

            var updatedCount = await uow.Database.SaveChangesAsync(cancellationToken);

            await localStorage.SetLastUpdatedTime(downloadStarted, cancellationToken);

            sentryHub.Logger().LogInformation(
                "Updated {numEntries} JournalEntries in {elapsedMs}ms",
                updatedCount, stopwatch.ElapsedMilliseconds);

            return true;
        }
        finally
        {
            _lock.Release();
        }
    }

    private static void UpdateOwnedValue<T>(CareDbContext context, T? entity, T? updated) where T : class
    {
        if (entity is null || updated is null)
        {
            return;
        }

        context.Entry(entity).CurrentValues.SetValues(updated);
        context.Entry(entity).State = EntityState.Modified;
    }

    public void Dispose()
    {
        _lock.Dispose();
        GC.SuppressFinalize(this);
    }
}
