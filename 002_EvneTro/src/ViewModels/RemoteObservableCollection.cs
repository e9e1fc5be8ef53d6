/*
 * Adapts a getter that takes no arguments to the paginated base. The three paging arguments are
 * ignored, and int.MaxValue is passed to the base.
 */
namespace EvneTro.ViewModels;

public class RemoteObservableCollection<T>(
    RemoteCollectionGetterAsync<T> remoteCollectionGetterAsync
) : RemotePaginatedObservableCollection<T>((_, _, _) => remoteCollectionGetterAsync(), int.MaxValue);
