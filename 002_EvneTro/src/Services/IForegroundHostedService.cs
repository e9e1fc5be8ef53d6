/*
 * A service with cancellable asynchronous start and stop steps.
 */
namespace EvneTro.Services
{
    public interface IForegroundHostedService
    {
        Task StartAsync(CancellationToken cancellationToken);

        Task StopAsync(CancellationToken cancellationToken);
    }
}
