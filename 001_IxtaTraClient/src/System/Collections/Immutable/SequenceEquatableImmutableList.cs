using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace System.Collections.Immutable;

/// <summary>
/// An immutable list that compares by its items in order, so records holding one stay equal when
/// their lists hold the same items.
/// </summary>
[CollectionBuilder(typeof(SequenceEquatableImmutableList), nameof(SequenceEquatableImmutableList.Create))]
public sealed class SequenceEquatableImmutableList<T> : IImmutableList<T>, IList<T>, IEquatable<SequenceEquatableImmutableList<T>>
{
    /// <summary>
    /// One shared empty instance; Clear returns it, so every cleared list is this same object.
    /// </summary>
    public static SequenceEquatableImmutableList<T> Empty { get; } = new(ImmutableList<T>.Empty);

    private readonly ImmutableList<T> _items;

    public SequenceEquatableImmutableList(IEnumerable<T> items)
    {
        // CreateRange builds an immutable list, so later changes to the source never show here; a
        // null source throws.
        _items = ImmutableList.CreateRange(items);
    }

    public int Count => _items.Count;

    public T this[int index] => _items[index];

    T IList<T>.this[int index]
    {
        get => _items[index];
        // Writing through IList throws, as do the other IList and ICollection mutators below.
        set => throw new NotSupportedException();
    }

    bool ICollection<T>.IsReadOnly => true;

    /// <summary>
    /// Each change wraps the new ImmutableList again, so the result keeps sequence equality.
    /// </summary>
    public IImmutableList<T> Add(T value) => new SequenceEquatableImmutableList<T>(_items.Add(value));
    public IImmutableList<T> AddRange(IEnumerable<T> items) => new SequenceEquatableImmutableList<T>(_items.AddRange(items));
    public IImmutableList<T> Clear() => Empty;
    public IImmutableList<T> Insert(int index, T element) => new SequenceEquatableImmutableList<T>(_items.Insert(index, element));
    public IImmutableList<T> InsertRange(int index, IEnumerable<T> items) => new SequenceEquatableImmutableList<T>(_items.InsertRange(index, items));
    public IImmutableList<T> Remove(T value, IEqualityComparer<T>? equalityComparer) => new SequenceEquatableImmutableList<T>(_items.Remove(value, equalityComparer));
    public IImmutableList<T> RemoveAll(Predicate<T> match) => new SequenceEquatableImmutableList<T>(_items.RemoveAll(match));
    public IImmutableList<T> RemoveAt(int index) => new SequenceEquatableImmutableList<T>(_items.RemoveAt(index));
    public IImmutableList<T> RemoveRange(IEnumerable<T> items, IEqualityComparer<T>? equalityComparer) => new SequenceEquatableImmutableList<T>(_items.RemoveRange(items, equalityComparer));
    public IImmutableList<T> RemoveRange(int index, int count) => new SequenceEquatableImmutableList<T>(_items.RemoveRange(index, count));
    public IImmutableList<T> Replace(T oldValue, T newValue, IEqualityComparer<T>? equalityComparer) => new SequenceEquatableImmutableList<T>(_items.Replace(oldValue, newValue, equalityComparer));
    public IImmutableList<T> SetItem(int index, T value) => new SequenceEquatableImmutableList<T>(_items.SetItem(index, value));
    public int IndexOf(T item, int index, int count, IEqualityComparer<T>? equalityComparer) => _items.IndexOf(item, index, count, equalityComparer);
    public int LastIndexOf(T item, int index, int count, IEqualityComparer<T>? equalityComparer) => _items.LastIndexOf(item, index, count, equalityComparer);
    public int IndexOf(T item) => _items.IndexOf(item);
    public bool Contains(T item) => _items.Contains(item);
    public void CopyTo(T[] array, int arrayIndex) => _items.CopyTo(array, arrayIndex);

    /// <summary>
    /// Callers must use the methods above that return a new list; these mutators always throw.
    /// </summary>
    void IList<T>.Insert(int index, T item) => throw new NotSupportedException();
    void IList<T>.RemoveAt(int index) => throw new NotSupportedException();
    void ICollection<T>.Add(T item) => throw new NotSupportedException();
    void ICollection<T>.Clear() => throw new NotSupportedException();
    bool ICollection<T>.Remove(T item) => throw new NotSupportedException();

    public IEnumerator<T> GetEnumerator() => _items.GetEnumerator();
    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

    /// <summary>
    /// Compares item by item with the default comparer, so order matters: [1, 2] differs from [2,
    /// 1]. Null is never equal.
    /// </summary>
    public bool Equals(SequenceEquatableImmutableList<T>? other) => other is not null && _items.SequenceEqual(other._items);
    public override bool Equals(object? obj) => Equals(obj as SequenceEquatableImmutableList<T>);

    /// <summary>
    /// Hashes items in order, so lists that Equals calls equal hash alike. HashCode is seeded per
    /// process, so never store or send the value.
    /// </summary>
    public override int GetHashCode()
    {
        var hash = new HashCode();
        foreach (var item in _items)
        {
            hash.Add(item);
        }
        return hash.ToHashCode();
    }
}

public static class SequenceEquatableImmutableList
{
    /// <summary>
    /// Target of collection expressions through CollectionBuilder; the span is copied to an array
    /// first.
    /// </summary>
    public static SequenceEquatableImmutableList<T> Create<T>(params ReadOnlySpan<T> items) => new(items.ToArray());

    public static SequenceEquatableImmutableList<T> CreateRange<T>(IEnumerable<T> items) => new(items);

    public static SequenceEquatableImmutableList<T> ToSequenceEquatableImmutableList<T>(this IEnumerable<T> items) => new(items);
}
