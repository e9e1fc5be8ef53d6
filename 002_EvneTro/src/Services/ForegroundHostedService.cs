/*
 * Starts and stops every registered foreground hosted service as the application moves between the
 * foreground and other states. The builder extensions register the runner and each service as
 * singletons, and the runner receives all of them as one sequence. The runner takes
 * ApplicationStateChangedMessage from the messenger and feeds each state into a subject. The
 * single sequential subscription that Start sets up turns each state into one start or stop pass
 * over all services, so Start must be called before messages have any effect.
 */
using System.Reactive.Linq;
using System.Reactive.Subjects;
using EvneTro.Messages;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Extensions.DependencyInjection;
using Sentry;

namespace EvneTro.Services;

public static class ForegroundHostedServiceMauiAppBuilderExtensions
{
    public static MauiAppBuilder UseForegroundHostedServices(this MauiAppBuilder builder)
    {
        builder.Services.AddSingleton<IForegroundHostedServiceRunner, ForegroundHostedServiceRunner>();
        return builder;
    }

    public static IServiceCollection AddForegroundHostedService<TForegroundHostedService>(
        this IServiceCollection services) where TForegroundHostedService : class, IForegroundHostedService
    {
        return services.AddSingleton<IForegroundHostedService, TForegroundHostedService>();
    }

    public static IServiceCollection AddForegroundHostedService<TForegroundHostedService>(
        this IServiceCollection services,
        Func<IServiceProvider, TForegroundHostedService> implementationFactory) where TForegroundHostedService : class, IForegroundHostedService
    {
        return services.AddSingleton<IForegroundHostedService>(implementationFactory);
    }
}

public sealed class ForegroundHostedServiceRunner : IRecipient<ApplicationStateChangedMessage>, IForegroundHostedServiceRunner
{
    private readonly IMessenger _messenger;
    private readonly IEnumerable<IForegroundHostedService> _services;
    private readonly IHub _sentryHub;
    private readonly Subject<ApplicationState> _applicationStateSubject = new();
    private IDisposable? _subscription;

    public ForegroundHostedServiceRunner(IMessenger messenger, IEnumerable<IForegroundHostedService> services, IHub sentryHub)
    {
        _messenger = messenger;
        _services = services;
        _sentryHub = sentryHub;

        // Registration happens in the constructor, so messages can arrive before Start; until
        // Start subscribes, the subject has no observer and those states are dropped.
        _messenger.Register(this);
    }

    public void Start()
    {
        // FromAsync defers each start or stop pass until Concat subscribes to it. A pass therefore
        // begins only after the previous one completes, and transitions run in the order they
        // arrive.
        _subscription = _applicationStateSubject.Select(state =>
            Observable.FromAsync(async () =>
            {
                if (state == ApplicationState.Foreground)
                {
                    await StartServicesAsync();
                }
                else
                {
                    await StopServicesAsync();
                }
            })
        ).Concat().Subscribe(); // We need to prevent other background operations from running before we have started all the services otherwise they might mark the app as in the background.

        // The Foreground state is pushed after the subscription exists, so the first pass starts
        // the services; pushed any earlier, it would be lost.
        _applicationStateSubject.OnNext(ApplicationState.Foreground);
    }

    public async ValueTask DisposeAsync()
    {
        _messenger.Unregister<ApplicationStateChangedMessage>(this);
        _subscription?.Dispose();
        _applicationStateSubject.Dispose();
        // Stopping runs last, after the subscription is gone, with a token that cancels after 500
        // ms so services that honour it are asked to finish within that time.
        await StopServicesAsync(new CancellationTokenSource(millisecondsDelay: 500).Token);
    }

    public void Receive(ApplicationStateChangedMessage message)
    {
        _applicationStateSubject.OnNext(message.Value);
    }

    private async Task StartServicesAsync(CancellationToken cancellationToken = default)
    {
        AddSentryBreadcrumb($"Starting Foreground Hosted Services");
        await ForEachServiceAsync(x => x.StartAsync(cancellationToken));
        AddSentryBreadcrumb($"Started Foreground Hosted Services");
    }

    private async Task StopServicesAsync(CancellationToken cancellationToken = default)
    {
        AddSentryBreadcrumb($"Stopping Foreground Hosted Services");
        await ForEachServiceAsync(x => x.StopAsync(cancellationToken));
        AddSentryBreadcrumb($"Stopped Foreground Hosted Services");
    }

    private void AddSentryBreadcrumb(string message)
    {
        _sentryHub.AddBreadcrumb(message, "ForegroundHostedService", "debug");
    }

    private Task ForEachServiceAsync(Func<IForegroundHostedService, Task> action)
    {
        // All services run concurrently under Task.WhenAll. Each lambda swallows cancellation and
        // captures other exceptions to Sentry, so one failing service neither stops the others nor
        // faults the returned task.
        return Task.WhenAll(_services.Select(async service =>
        {
            try
            {
                await action(service).ConfigureAwait(false);
            }
            catch (OperationCanceledException)
            {
                // Don't care
            }
            catch (Exception ex)
            {
                _sentryHub.CaptureException(ex);
            }
        }));
    }
}
