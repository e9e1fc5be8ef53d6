/*
 * Keeps a List<T> behind a single lock object and exposes it as IList<T>, as non-generic IList and
 * as a collection that reports its changes. Public mutators take the lock, then call protected
 * virtual helpers (InsertItem, AddRangeItems, RemoveItem, SetItem, ClearItems, ReplaceItems). The
 * helpers change the list and raise events through OnChanged but take no lock, so an override or
 * any other caller must already hold it. OnChanged announces Count and IsEmpty unless the count
 * stayed the same, then the indexer, then the collection change. Enumeration walks a copy.
 */
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;

namespace EvneTro.ViewModels;

/// <summary>
/// An observable list whose members lock one shared root, so it can be changed from any thread.
/// Change events are raised under the lock, in the order the changes happened.
/// </summary>
public class SynchronizedObservableCollection<T> : IList<T>, IList, IReadOnlySynchronizedObservableCollection<T>
{
    private readonly List<T> _items;
    /// <summary>
    /// Returned by ICollection.SyncRoot, so outside code that locks it is serialised with every
    /// member here.
    /// </summary>
    private readonly object _syncRoot = new();

    public SynchronizedObservableCollection()
    {
        _items = [];
    }

    public SynchronizedObservableCollection(IEnumerable<T> collection)
    {
        _items = [.. collection];
    }

    public event NotifyCollectionChangedEventHandler? CollectionChanged;

    public event PropertyChangedEventHandler? PropertyChanged;

    public int Count
    {
        get
        {
            lock (_syncRoot)
            {
                return _items.Count;
            }
        }
    }

    public bool IsEmpty => Count == 0;

    public T this[int index]
    {
        get
        {
            lock (_syncRoot)
            {
                return _items[index];
            }
        }
        set
        {
            lock (_syncRoot)
            {
                SetItem(index, value);
            }
        }
    }

    public void Add(T item)
    {
        lock (_syncRoot)
        {
            InsertItem(_items.Count, item);
        }
    }

    public void AddRange(IEnumerable<T> items)
    {
        // Appends at the current end, which normally takes the single-event AddRangeItems path in
        // InsertRange.
        InsertRange(Count, items);
    }

    public void Insert(int index, T item)
    {
        lock (_syncRoot)
        {
            InsertItem(index, item);
        }
    }

    /// <summary>
    /// Inserting at the end raises one event for all items; elsewhere one per item.
    /// </summary>
    public void InsertRange(int index, IEnumerable<T> items)
    {
        // The input is listed before the lock is taken, so a lazy sequence is run only once and
        // runs outside the lock.
        var newItems = items.ToList();
        lock (_syncRoot)
        {
            if (newItems.Count == 0)
            {
                return;
            }

            // Example: with three items held, two new ones at index 3 give one Add event at 3
            // carrying both; at index 1 they give two Add events, at 1 and at 2.
            if (index == _items.Count)
            {
                AddRangeItems(newItems);
                return;
            }

            foreach (var item in newItems)
            {
                InsertItem(index++, item);
            }
        }
    }

    public bool Remove(T item)
    {
        lock (_syncRoot)
        {
            // Only the first item equal by default equality is removed; a missing item raises no
            // event.
            var index = _items.IndexOf(item);
            if (index < 0)
            {
                return false;
            }

            RemoveItem(index);
            return true;
        }
    }

    public void RemoveAt(int index)
    {
        lock (_syncRoot)
        {
            RemoveItem(index);
        }
    }

    public void Clear()
    {
        lock (_syncRoot)
        {
            ClearItems();
        }
    }

    /// <summary>
    /// Brings the list to the given items with the fewest changes: differing positions are replaced,
    /// then the tail is added or removed.
    /// </summary>
    public void Replace(IEnumerable<T> items)
    {
        lock (_syncRoot)
        {
            ReplaceItems(items);
        }
    }

    /// <summary>
    /// Clears the list, then fills it with the given items in one change.
    /// </summary>
    public void ResetWith(IEnumerable<T> items)
    {
        lock (_syncRoot)
        {
            // After the clear, ReplaceItems puts every item in its tail, giving one Reset event
            // then one Add event with all items, or only the Reset for an empty input.
            ClearItems();
            ReplaceItems(items);
        }
    }

    public int IndexOf(T item)
    {
        lock (_syncRoot)
        {
            return _items.IndexOf(item);
        }
    }

    public int FindIndex(Predicate<T> match)
    {
        lock (_syncRoot)
        {
            return _items.FindIndex(match);
        }
    }

    public bool Contains(T item)
    {
        lock (_syncRoot)
        {
            return _items.Contains(item);
        }
    }

    public void CopyTo(T[] array, int arrayIndex)
    {
        lock (_syncRoot)
        {
            _items.CopyTo(array, arrayIndex);
        }
    }

    /// <summary>
    /// Runs on a snapshot, so the action may change the collection.
    /// </summary>
    public void ForEach(Action<T> action)
    {
        foreach (var item in this)
        {
            action(item);
        }
    }

    public IEnumerator<T> GetEnumerator()
    {
        lock (_syncRoot)
        {
            // The copy is made under the lock and the lock is released before iteration, so a
            // caller may change the collection while enumerating without seeing those changes.
            return _items.ToList().GetEnumerator();
        }
    }

    protected virtual void InsertItem(int index, T item)
    {
        _items.Insert(index, item);
        OnChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, item, index));
    }

    protected virtual void AddRangeItems(List<T> newItems)
    {
        var index = _items.Count;
        _items.AddRange(newItems);
        OnChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, newItems, index));
    }

    protected virtual void RemoveItem(int index)
    {
        var item = _items[index];
        _items.RemoveAt(index);
        OnChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, item, index));
    }

    protected virtual void SetItem(int index, T item)
    {
        var oldItem = _items[index];
        _items[index] = item;
        // countChanged is false because a replacement keeps Count, so only the indexer and
        // collection events are raised.
        OnChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, item, oldItem, index), countChanged: false);
    }

    protected virtual void ClearItems()
    {
        _items.Clear();
        OnChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
    }

    /// <summary>
    /// Example: held [a, b, c] and items [a, x] give one Replace at 1 (b to x) and one Remove at 2
    /// (c); items [a, b, c, d, e] give no Replace and one Add of [d, e] at 3.
    /// </summary>
    protected virtual void ReplaceItems(IEnumerable<T> items)
    {
        var index = 0;
        var tail = new List<T>();
        foreach (var item in items)
        {
            if (index < _items.Count)
            {
                if (!EqualityComparer<T>.Default.Equals(_items[index], item))
                {
                    SetItem(index, item);
                }
            }
            else
            {
                tail.Add(item);
            }
            index++;
        }

        if (tail.Count > 0)
        {
            AddRangeItems(tail);
        }

        while (_items.Count > index)
        {
            // Removing from the end keeps every earlier index valid, and each removal raises its
            // own Remove event.
            RemoveItem(_items.Count - 1);
        }
    }

    protected void OnPropertyChanged(string propertyName)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    private void OnChanged(NotifyCollectionChangedEventArgs args, bool countChanged = true)
    {
        if (countChanged)
        {
            OnPropertyChanged(nameof(Count));
            OnPropertyChanged(nameof(IsEmpty));
        }
        OnPropertyChanged("Item[]");
        CollectionChanged?.Invoke(this, args);
    }

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

    bool ICollection<T>.IsReadOnly => false;

    bool IList.IsReadOnly => false;

    bool IList.IsFixedSize => false;

    bool ICollection.IsSynchronized => true;

    object ICollection.SyncRoot => _syncRoot;

    object? IList.this[int index]
    {
        get => this[index];
        // A value that is not a T makes the cast throw.
        set => this[index] = (T)value!;
    }

    int IList.Add(object? value)
    {
        lock (_syncRoot)
        {
            // Add takes the lock again while it is already held, which Monitor allows, so the
            // index returned is the one just added.
            Add((T)value!);
            return _items.Count - 1;
        }
    }

    /// <summary>
    /// A value of another type gives false here and -1 from IndexOf rather than throwing, and
    /// IList.Remove ignores it.
    /// </summary>
    bool IList.Contains(object? value) => value is T item && Contains(item);

    int IList.IndexOf(object? value) => value is T item ? IndexOf(item) : -1;

    void IList.Insert(int index, object? value) => Insert(index, (T)value!);

    void IList.Remove(object? value)
    {
        if (value is T item)
        {
            Remove(item);
        }
    }

    void ICollection.CopyTo(Array array, int index)
    {
        lock (_syncRoot)
        {
            ((ICollection)_items).CopyTo(array, index);
        }
    }
}
