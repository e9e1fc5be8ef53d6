// Stands in for DevExpress.Utils' set comparer: two sets are equal when they hold the same items, in any order.
namespace DevExpress.Utils;

public sealed class HashSetEqualityComparer<T> : IEqualityComparer<HashSet<T>>
{
    public bool Equals(HashSet<T>? x, HashSet<T>? y) => ReferenceEquals(x, y) || (x is not null && y is not null && x.SetEquals(y));

    public int GetHashCode(HashSet<T> set) => set.Aggregate(set.Count, (hash, item) => hash ^ (item?.GetHashCode() ?? 0));
}
