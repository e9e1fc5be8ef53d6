using EvneTro.States;

namespace EvneTro.Services;

/// <summary>
/// While the app is in the foreground and a user is signed in, the unread notifications are
/// reloaded at a fixed interval; the journal state reacts to new comment notifications.
/// </summary>
public sealed class NotificationsPollerForegroundHostedService(
    INotificationState notificationState,
    IAuthenticationState authenticationState,
    TimeProvider timeProvider
) : IForegroundHostedService
{
    private static readonly TimeSpan _interval = TimeSpan.FromSeconds(30);

    private CancellationTokenSource? _polling;

    public Task StartAsync(CancellationToken cancellationToken)
    {
        _polling?.Cancel();
        _polling = new CancellationTokenSource();
        _ = PollAsync(_polling.Token);
        return Task.CompletedTask;
    }

    public Task StopAsync(CancellationToken cancellationToken)
    {
        _polling?.Cancel();
        _polling = null;
        return Task.CompletedTask;
    }

    private async Task PollAsync(CancellationToken cancellationToken)
    {
        using var timer = new PeriodicTimer(_interval, timeProvider);
        try
        {
            do
            {
                if (authenticationState.CurrentUser is not null)
                {
                    await notificationState.UnreadNotifications.ReloadAsync();
                }
            }
            while (await timer.WaitForNextTickAsync(cancellationToken));
        }
        catch (OperationCanceledException)
        {
        }
    }
}
