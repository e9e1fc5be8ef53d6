namespace EvneTro.Services;

/// <summary>
/// Abstraction to facilitate suspension until connectivity is reestablished, or not suspending if it's already connected
/// </summary>
public interface IConnectivityWaiter
{
    /// <summary>
    /// Completes at once when already connected. Otherwise waits, and cancellation ends the wait.
    /// </summary>
    Task WaitForInternet(CancellationToken cancellationToken = default);
}
