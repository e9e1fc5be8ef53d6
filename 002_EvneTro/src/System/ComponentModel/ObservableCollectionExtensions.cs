/*
 * Connects synchronized observable collections to Rx: change events become a stream of the
 * collection itself, and any stream of sequences can be wrapped in an ObservedCollection.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Reactive.Linq;
using EvneTro.ViewModels;

namespace System.ComponentModel;

public static class ObservableCollectionExtensions
{
  /// <summary>
  /// Emits the collection now and again every time it changes.
  /// </summary>
  public static IObservable<IReadOnlyList<T>> ToObservableStream<T>(this IReadOnlySynchronizedObservableCollection<T> collection)
  {
    // Each subscriber attaches its own CollectionChanged handler and detaches it on disposal.
    // Every emission is the same live collection reference, not a copy, so readers see its
    // contents at the time they read it.
    return Observable.FromEventPattern<NotifyCollectionChangedEventHandler, NotifyCollectionChangedEventArgs>(
                       h => collection.CollectionChanged += h,
                       h => collection.CollectionChanged -= h)
                     .Select(_ => (IReadOnlyList<T>)collection)
                     .StartWith(collection);
  }

  public static ObservedCollection<T> ToObservedCollection<T>(this IObservable<IEnumerable<T>> source)
  {
    return new ObservedCollection<T>(source);
  }
}
