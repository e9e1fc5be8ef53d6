namespace EvneTro.Core.Utilities;

/// <summary>
/// Callers that arrive while a run is in flight share its task instead of starting another.
/// </summary>
public sealed class MutexTaskFactory<T>(Func<Task<T>> taskFactory)
{
    private readonly object _lock = new();
    private Task<T>? _running;

    public Task<T> RunAsync()
    {
        lock (_lock)
        {
            if (_running is not { IsCompleted: false })
            {
                _running = taskFactory();
            }

            return _running;
        }
    }
}
