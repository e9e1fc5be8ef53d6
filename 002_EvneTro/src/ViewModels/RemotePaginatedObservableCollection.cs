using CommunityToolkit.Mvvm.Input;

namespace EvneTro.ViewModels;

/// <summary>
/// A list filled page by page from a remote source. The getter receives the offset, the page size
/// and the last item held, and a page shorter than the page size ends the list.
/// </summary>
public class RemotePaginatedObservableCollection<T> : SynchronizedObservableCollection<T>
{
    private readonly Func<int, int, T?, Task<IEnumerable<T>>> _getter;
    private readonly int _pageSize;
    private bool _isLoading;
    private bool _canLoadMore;

    public RemotePaginatedObservableCollection(Func<int, int, T?, Task<IEnumerable<T>>> getter, int pageSize)
    {
        _getter = getter;
        _pageSize = pageSize;
        ReloadCommand = new AsyncRelayCommand(ReloadAsync);
        LoadMoreCommand = new AsyncRelayCommand(LoadMoreAsync);
    }

    public IAsyncRelayCommand ReloadCommand { get; }

    public IAsyncRelayCommand LoadMoreCommand { get; }

    public bool IsLoading
    {
        get => _isLoading;
        set => SetField(ref _isLoading, value, nameof(IsLoading));
    }

    public bool CanLoadMore
    {
        get => _canLoadMore;
        set => SetField(ref _canLoadMore, value, nameof(CanLoadMore));
    }

    /// <summary>
    /// A failed load keeps the items held; the getter reports its own errors.
    /// </summary>
    public async Task ReloadAsync()
    {
        IsLoading = true;
        try
        {
            var page = (await _getter(0, _pageSize, default)).ToList();
            ResetWith(page);
            CanLoadMore = page.Count >= _pageSize;
        }
        catch (Exception)
        {
            CanLoadMore = false;
        }
        finally
        {
            IsLoading = false;
        }
    }

    public async Task LoadMoreAsync()
    {
        var items = this.ToList();
        IsLoading = true;
        try
        {
            var page = (await _getter(items.Count, _pageSize, items.LastOrDefault())).ToList();
            AddRange(page);
            CanLoadMore = page.Count >= _pageSize;
        }
        catch (Exception)
        {
            CanLoadMore = false;
        }
        finally
        {
            IsLoading = false;
        }
    }

    private void SetField(ref bool field, bool value, string propertyName)
    {
        if (field == value)
        {
            return;
        }

        field = value;
        OnPropertyChanged(propertyName);
    }
}
