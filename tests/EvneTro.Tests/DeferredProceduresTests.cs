/*
 * Runs the deferred-procedure queue end to end. Each test builds a MAUI service container with an
 * SQLite CareDbContext, a recording notification client, a recording error-dump client and a
 * connectivity waiter that reports being online at once. A test enqueues
 * MarkNotificationInvocation triggers through IDeferredProcedures, starts the foreground runner
 * and polls until the queue settles. The tests check dependency order, replacement by a newer
 * revision, rescheduling after a transient failure, and abandonment with an error dump.
 * InitializeAsync migrates the database first, and DisposeAsync stops the runner before it
 * disposes the container.
 */
using System.Net;
using EvneTro.Data;
using EvneTro.Data.DeferredInvocations;
using EvneTro.Services;
using IxtaTra.Client.Clients;
using IxtaTra.Client.Exceptions;
using IxtaTra.Client.Models;
using IxtaTra.Client.Requests;
using IxtaTra.Client.Responses.Notifications;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Hosting;
using MongoDB.Bson;
using Sentry;
using Sentry.Extensibility;

namespace EvneTro.Tests;

public class DeferredProceduresTests : DataFolder, IAsyncLifetime
{
    private readonly RecordingNotificationClient _client = new();
    private readonly RecordingProceduresClient _errors = new();
    private readonly ServiceProvider _services;

    public DeferredProceduresTests()
    {
        var builder = MauiApp.CreateBuilder();
        builder.Services.AddSynchronizedDbContextPool<CareDbContext, CareDbContextOptionsConfigurator>();
        // The recording instances are registered as singletons, so the tests see exactly what the
        // procedures called.
        builder.Services.AddSingleton<INotificationClient>(_client)
            .AddSingleton<IDeferredProceduresClient>(_errors)
            .AddSingleton<IConnectivityWaiter, Online>()
            .AddSingleton(TimeProvider.System)
            .AddSingleton<IHub>(HubAdapter.Instance);
        // Only NotificationsDeferredProcedures is registered, so it has to handle every
        // MarkNotificationInvocation trigger these tests enqueue.
        builder.AddDeferredProcedures(options => options.AddProcedures<NotificationsDeferredProcedures>());
        _services = builder.Services.BuildServiceProvider();
    }

    private IDeferredProcedures Procedures => _services.GetRequiredService<IDeferredProcedures>();

    private IForegroundHostedService Runner => _services.GetRequiredService<IForegroundHostedService>();

    /// <summary>
    /// Invocations are stored as DeferredInvocationEntity rows, so the schema must exist before any
    /// test enqueues.
    /// </summary>
    public Task InitializeAsync() => _services.GetRequiredService<IAppDbContextMigrator>().MigrateAsync();

    public async Task DisposeAsync()
    {
        // The runner is stopped before the container is disposed, so it does not keep working
        // against disposed services.
        await Runner.StopAsync(CancellationToken.None);
        await _services.DisposeAsync();
    }

    [Fact]
    public async Task RunsDependenciesFirstAndOnlyTheNewestRevision()
    {
        ObjectId first = ObjectId.GenerateNewId(), second = ObjectId.GenerateNewId();
        // Trace: n-2 is queued first but lists n-1 as a dependency. The two n-1 triggers share an
        // invocation id, so the third enqueue replaces the second instead of adding a row, which
        // leaves the pending list as n-2, then n-1.
        await Procedures.EnqueueAsync(new InvocationTrigger(new MarkNotificationInvocation(second, true), "second", "n-2", null, ["n-1"]));
        await Procedures.EnqueueAsync(new InvocationTrigger(new MarkNotificationInvocation(first, true), "first", "n-1"));
        await Procedures.EnqueueAsync(new InvocationTrigger(new MarkNotificationInvocation(first, false), "first again", "n-1"));
        Assert.Equal(["n-2", "n-1"], Procedures.PendingInvocations.Select(p => p.InvocationId));

        await Runner.StartAsync(CancellationToken.None);
        await Eventually(() => Procedures.PendingInvocations.Count == 0 && _client.Calls.Count == 2);

        // n-1 runs before n-2 even though it was queued later, and it runs with its newest
        // payload: false, which means MarkUnreadAsync.
        Assert.Equal([(first, false), (second, true)], _client.Calls);
        // Finished invocations are deleted from storage.
        Assert.Empty(await Stored());
    }

    [Fact]
    public async Task AFailureIsRetriedLaterAndCounted()
    {
        // An HttpRequestException is treated as transient: the row stays, RetryCount goes to 1,
        // the row is rescheduled into the future and no error dump is sent.
        _client.Failure = new HttpRequestException("offline");
        await Procedures.EnqueueAsync(new InvocationTrigger(new MarkNotificationInvocation(ObjectId.GenerateNewId(), true), "mark"));

        await Runner.StartAsync(CancellationToken.None);
        await Eventually(async () => (await Stored()).Single().RetryCount == 1);

        Assert.True((await Stored()).Single().ScheduledAt > DateTimeOffset.UtcNow);
        Assert.Empty(_errors.Dumps);
    }

    /// <summary>
    /// NotFound is abandoned on the first failure. A server error is abandoned only at the retry
    /// cap, seeded here as 50 so that the first run already hits it.
    /// </summary>
    [Theory]
    [InlineData(HttpStatusCode.NotFound, 0)]
    [InlineData(HttpStatusCode.InternalServerError, 50)]
    public async Task NotFoundOrTheRetryCapAbandonsAndReports(HttpStatusCode status, int retryCount)
    {
        _client.Failure = new ApiException(ApiErrorType.HttpStatus, status, "failed");
        var notificationId = ObjectId.GenerateNewId();
        await Procedures.EnqueueAsync(new InvocationTrigger(new MarkNotificationInvocation(notificationId, true), "mark", "n-1"));
        // The stored row is edited before the runner starts, so the first attempt already sees the
        // seeded count.
        using (var unitOfWork = _services.GetRequiredService<IUnitOfWorkFactory<CareDbContext>>().Create())
        {
            var entity = (await unitOfWork.ReadAsync(db => db.Query<DeferredInvocationEntity>())).Single();
            entity.RetryCount = retryCount;
            await unitOfWork.SaveChangesAsync();
        }

        await Runner.StartAsync(CancellationToken.None);
        await Eventually(() => _errors.Dumps.Count == 1 && Procedures.PendingInvocations.Count == 0);

        Assert.Empty(await Stored());
        // The dumped body, serialized to JSON, must contain the notification id.
        Assert.Contains(notificationId.ToString(), System.Text.Json.JsonSerializer.Serialize(_errors.Dumps[0]));
    }

    private async Task<List<DeferredInvocationEntity>> Stored()
    {
        using var unitOfWork = _services.GetRequiredService<IUnitOfWorkFactory<CareDbContext>>().Create();
        return await unitOfWork.ReadAsync(db => db.Query<DeferredInvocationEntity>());
    }

    private static Task Eventually(Func<bool> condition) => Eventually(() => Task.FromResult(condition()));

    /// <summary>
    /// Polls up to 100 times, 50 ms apart, which is about five seconds. It then asserts the
    /// condition once more, so a timeout fails the test instead of passing silently.
    /// </summary>
    private static async Task Eventually(Func<Task<bool>> condition)
    {
        for (var i = 0; i < 100 && !await condition(); i++)
        {
            await Task.Delay(50);
        }
        Assert.True(await condition());
    }

    private sealed class Online : IConnectivityWaiter
    {
        public Task WaitForInternet(CancellationToken cancellationToken = default) => Task.CompletedTask;
    }

    private sealed class RecordingProceduresClient : IDeferredProceduresClient
    {
        public List<object> Dumps { get; } = [];

        public Task DumpErrorAsync(ObjectId errorId, object body)
        {
            Dumps.Add(body);
            return Task.CompletedTask;
        }
    }

    private sealed class RecordingNotificationClient : INotificationClient
    {
        public List<(ObjectId, bool)> Calls { get; } = [];

        public Exception? Failure { get; set; }

        public Task MarkReadAsync(ObjectId notificationId, CancellationToken cancellationToken = default) => Record(notificationId, true);

        public Task MarkUnreadAsync(ObjectId notificationId, CancellationToken cancellationToken = default) => Record(notificationId, false);

        /// <summary>
        /// The failure is thrown before anything is recorded, so failed attempts never appear in
        /// Calls.
        /// </summary>
        private Task Record(ObjectId notificationId, bool read)
        {
            if (Failure is not null)
            {
                throw Failure;
            }
            Calls.Add((notificationId, read));
            return Task.CompletedTask;
        }

        /// <summary>
        /// Members that these tests never reach throw NotSupportedException.
        /// </summary>
        public Task<NotificationsResponse> GetPaginatedAsync(int limit = 50, ObjectId? beforeNotificationId = null, CancellationToken cancellationToken = default) => throw new NotSupportedException();
        public Task<NotificationsResponse> GetAllUnreadAsync(CancellationToken cancellationToken = default) => throw new NotSupportedException();
        public Task<NotificationsResponse> GetAllReadAsync(CancellationToken cancellationToken = default) => throw new NotSupportedException();
        public Task RegisterUserDeviceAsync(RegisterUserDeviceRequest request, CancellationToken cancellationToken = default) => throw new NotSupportedException();
    }
}
