/*
 * Keeps a position-aware collection in sync with an observable source. Each emitted sequence
 * replaces the whole contents, and disposing stops further updates.
 */
namespace EvneTro.ViewModels;

public sealed class ObservedCollection<T> : PositionAwareObservableCollection<T>, IDisposable
{
    private readonly IDisposable _subscription;

    public ObservedCollection(IObservable<IEnumerable<T>> source)
    {
        _subscription = source.Subscribe(items =>
            ResetWith(items as IReadOnlyCollection<T> ?? [.. items])
        );
    }

    public void Dispose()
    {
        _subscription.Dispose();
    }
}
