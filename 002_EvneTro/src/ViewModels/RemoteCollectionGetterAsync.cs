/*
 * Declares a parameterless async getter that fetches a whole remote collection.
 */
namespace EvneTro.ViewModels;

public delegate Task<IEnumerable<T>> RemoteCollectionGetterAsync<T>();
