using System.Collections.Specialized;
using System.ComponentModel;

namespace EvneTro.ViewModels;

/// <summary>
/// A read-only view of a collection that may change on any thread; enumeration works on a snapshot.
/// </summary>
public interface IReadOnlySynchronizedObservableCollection<out T> : IReadOnlyList<T>, INotifyCollectionChanged, INotifyPropertyChanged
{
    bool IsEmpty { get; }
}
